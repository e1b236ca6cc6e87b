/*
 * The mobile app stores, reached through Unity's purchasing service. This machine has no such
 * store, so this one answers as the base interface does: no package known, nothing owned, every
 * purchase refused as unpaid. The wrapper keeps it disabled and uses the Steam store.
 */
public class InAppPurchase_Unity : InAppPurchaseInterface
{
}
