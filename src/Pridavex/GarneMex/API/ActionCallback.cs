/*
 * Public delegate with no arguments and no result, for plain callbacks.
 */
namespace Pridavex.GarneMex.API {
  public delegate void ActionCallback();
}
