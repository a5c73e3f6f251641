/*
 * Event arguments carrying the request controller an event is about, typed by the caller's
 * controller type, with access to its error. The constructor rejects null and is the only place
 * the controller is set, so Controller stays non-null for the object's life.
 */
using System;
using System.Windows;
using Microsoft.Xna.Framework.Graphics;
namespace Pridavex.GarneMex.API.Model
{
/// <summary>RequestControllerEventArgs</summary>
public class RequestControllerEventArgs<TController> : EventArgs
where TController : class, IRequestController
{
private TController _controller;

/// <summary>RequestControllerEventArgs.RequestControllerEventArgs</summary>
/// <param name="controller">A TController value</param>
internal RequestControllerEventArgs(TController controller)
{
if (controller == null)
{
throw new ArgumentNullException("controller");
}

this.SetController(controller);
}

/// <summary>Gets Controller value.</summary>
public TController Controller
{
get
{
return this._controller;
}
}

/// <summary>RequestControllerEventArgs.SetController</summary>
/// <param name="controller">A TController value</param>
private void SetController(TController controller)
{
this._controller = controller;
}

/// <summary>Gets Error value.</summary>
public PridavexError Error
{
get
{
// Read from the controller on each access, so it reflects the controller's current error rather
// than one captured at construction.
if (this.Controller != null)
{
return this.Controller.Error;
}

return null;
}
}
}
}
