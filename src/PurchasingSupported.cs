/*
 * Serializable enum of four states; True is zero, so an unset value reads True.
 */
using System;

[Serializable]
public enum PurchasingSupported
{
	True,
	False,
	Pending,
	UnableToSave,
}
