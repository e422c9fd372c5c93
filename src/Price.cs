/*
 * Serialized price data for the Unity inspector: a currency, an integer quantity and a store id
 * that defaults to NoStoreId. Only Currency can be set from code.
 */
using System;
using UnityEngine;

[Serializable]
public class Price
{
    [SerializeField]
    private eCurrency _currency;

    [SerializeField]
    private int _quantity;
    [SerializeField]
    private eStoreId _storeId = eStoreId.NoStoreId;

    public eCurrency Currency { get { return _currency; } set { _currency = value; } }
    public int Quantity { get { return _quantity; } }
    public eStoreId StoreId { get { return _storeId; } }
}
