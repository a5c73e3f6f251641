using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using Microsoft.Xna.Framework.Graphics;
namespace Pridavex.GarneMex.API.Model
{
/// <summary>PaymentList</summary>
public sealed class PaymentList : IPersistentState, IJsonSerializable
{
private readonly object _lock;
private IList<IUserSession> _pendingPayments;
private IList<IUserSession> _failedPayments;
private GameDescriptor _game;
private PaymentMethodFactory _paymentMethodFactory;

/// <summary>PaymentList.PaymentList</summary>
/// <param name="game">A GameDescriptor value</param>
/// <param name="paymentMethodFactory">A PaymentMethodFactory value</param>
internal PaymentList(GameDescriptor game, PaymentMethodFactory paymentMethodFactory)
{
if (game == null)
{
throw new ArgumentNullException("anObject");
}

if (paymentMethodFactory == null)
{
throw new ArgumentNullException("aSession");
}

this.SetGame(game);
this.SetPaymentMethodFactory(paymentMethodFactory);
this._lock = new object();
this.SetPendingPayments(new List<IUserSession>());
this.SetFailedPayments(new List<IUserSession>());
}

/// <summary>Gets HasPendingPayments value.</summary>
public bool HasPendingPayments
{
get
{
return this.GetPendingPayments() != null && this.GetPendingPayments().Count > 0;
}
}

/// <summary>Gets HasFailedPayments value.</summary>
public bool HasFailedPayments
{
get
{
return this.GetFailedPayments() != null && this.GetFailedPayments().Count > 0;
}
}

/// <summary>PaymentList.GetPendingPayments</summary>
internal IList<IUserSession> GetPendingPayments()
{
return this._pendingPayments;
}

/// <summary>PaymentList.SetPendingPayments</summary>
/// <param name="payments">A list of payments</param>
private void SetPendingPayments(IList<IUserSession> payments)
{
this._pendingPayments = payments;
}

/// <summary>PaymentList.GetFailedPayments</summary>
internal IList<IUserSession> GetFailedPayments()
{
return this._failedPayments;
}

/// <summary>PaymentList.SetFailedPayments</summary>
/// <param name="payments">A list of payments</param>
private void SetFailedPayments(IList<IUserSession> payments)
{
this._failedPayments = payments;
}

/// <summary>PaymentList.GetGame</summary>
internal GameDescriptor GetGame()
{
return this._game;
}

/// <summary>PaymentList.SetGame</summary>
/// <param name="game">A GameDescriptor value</param>
private void SetGame(GameDescriptor game)
{
this._game = game;
}

/// <summary>PaymentList.GetPaymentMethodFactory</summary>
internal PaymentMethodFactory GetPaymentMethodFactory()
{
return this._paymentMethodFactory;
}

/// <summary>PaymentList.SetPaymentMethodFactory</summary>
/// <param name="paymentMethodFactory">A PaymentMethodFactory value</param>
private void SetPaymentMethodFactory(PaymentMethodFactory paymentMethodFactory)
{
this._paymentMethodFactory = paymentMethodFactory;
}

/// <summary>PaymentList.AddPayment</summary>
/// <param name="payment">A payment value</param>
internal void AddPayment(IUserSession payment)
{
if (payment == null)
{
throw new ArgumentNullException("anObject");
}

// A payment without an ID cannot be matched against stored entries, so it is ignored rather than
// added.
if (!payment.HasId())
{
return;
}

bool added = false;
bool removed = false;
PaymentState state;
// One lock guards both lists so a payment is never seen in both or neither while it moves between
// them.
lock (this._lock)
{
// Any stored copy with the same ID is dropped first, so the list holds at most one entry per
// payment and a newer state replaces the old one.
removed |= RemoveById(this.GetPendingPayments(), payment);
// Both removals run every time, since the earlier state could have been pending or failed.
removed |= RemoveById(this.GetFailedPayments(), payment);
state = payment.GetState();
// A payment in any state other than Created, Pending or Failed is only removed, which is how a
// finished payment leaves the list.
if (this.IsPendingState(state))
{
this.GetPendingPayments().Add(payment);
added = true;
}
else
{
if (this.IsFailedState(state))
{
this.GetFailedPayments().Add(payment);
added = true;
}
}
}

// Saving starts outside the lock (Serialize takes it while writing) and only when something changed,
// so a call that neither removed nor added a payment writes nothing.
if (added || removed)
{
this.NotifyChanged();
}
}

/// <summary>PaymentList.IsPendingState</summary>
private bool IsPendingState(PaymentState state)
{
return state == PaymentState.Created || state == PaymentState.Pending;
}

/// <summary>PaymentList.IsFailedState</summary>
private bool IsFailedState(PaymentState state)
{
return state == PaymentState.Failed;
}

/// <summary>PaymentList.RemoveById</summary>
private static bool RemoveById(IList<IUserSession> payments, IUserSession payment)
{
if (payments != null && payments.Count > 0 && payment != null)
{
for (int i = 0; i < payments.Count; i++)
{
// Only the first match is removed; this relies on AddPayment never storing two entries with the
// same ID.
if (payment.HasIdenticalID(payments[i].ID))
{
payments.RemoveAt(i);
return true;
}
}
}

return false;
}

/// <summary>PaymentList.NotifyChanged</summary>
internal void NotifyChanged()
{
// Every change writes the whole list to the encrypted store for this game.
EncryptedFileStore.SavePayments(this, this.GetGame());
}

/// <summary>PaymentList.Serialize</summary>
/// <param name="writer">An object implementing IJsonWriter</param>
void IJsonSerializable.Serialize(IJsonWriter writer)
{
// The lists are written under the lock that AddPayment changes them under, so the saved state is
// never one that a concurrent change is halfway through.
lock (this._lock)
{
using (writer.BeginObject())
{
// Empty lists are left out of the output entirely; loading treats a missing key the same as an
// empty array.
if (this.HasPendingPayments)
{
using (writer.BeginArray("payments"))
{
foreach (IUserSession pendingPayment in this.GetPendingPayments())
{
pendingPayment.SaveAll(writer);
}
}
}

if (this.HasFailedPayments)
{
using (writer.BeginArray("failed_payments"))
{
foreach (IUserSession failedPayment in this.GetFailedPayments())
{
failedPayment.SaveAll(writer);
}
}
}
}
}
}

/// <summary>PaymentList.UpdateFromPersistentStorage</summary>
/// <param name="data">An IJsonValue value</param>
void IPersistentState.UpdateFromPersistentStorage(IJsonValue data)
{
// Loaded items are appended, not replaced, so this expects to run on a freshly built list.
if (data.Contains("payments"))
{
foreach (IJsonValue item in data["payments"].ArrayItems)
{
this.GetPendingPayments().Add(this.CreatePayment(item));
}
}

if (data.Contains("failed_payments"))
{
foreach (IJsonValue failedItem in data["failed_payments"].ArrayItems)
{
this.GetFailedPayments().Add(this.CreatePayment(failedItem));
}
}
}

/// <summary>PaymentList.CreatePayment</summary>
/// <param name="data">An IJsonValue value</param>
private IUserSession CreatePayment(IJsonValue data)
{
// A missing acquisition_id gives a null identifier; the rest of the state comes from Restore.
IUserSession payment = new IUserSession(data["acquisition_id", (string)null].StringValue);
payment.Restore((Game)this.GetGame(), this.GetPaymentMethodFactory(), data);
return payment;
}
}
}
