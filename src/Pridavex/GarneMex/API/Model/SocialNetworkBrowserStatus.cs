/*
 * Two states: whether the social network browser should appear or disappear.
 */
namespace Pridavex.GarneMex.API.Model
{
    public enum SocialNetworkBrowserStatus
    {
        ShouldAppear,
        ShouldDisappear
    }
}
