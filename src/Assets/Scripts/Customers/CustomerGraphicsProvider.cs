/*
 * Maps each CustomerType to a list of CustomerGraphics and picks one when a customer takes an
 * order. A REGULAR customer gets a RegularType model that no other occupied regular customer with
 * pending food is using, or a random model if all four are taken. Every other type gets the first
 * entry in its list.
 */
using RotaryHeart.Lib.SerializableDictionary;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CustomerGraphicsProvider : MonoBehaviour
{
    [SerializeField] private SerializableDictionaryBase<CustomerType, ListGraphicsWrapper> _graphics = new SerializableDictionaryBase<CustomerType, ListGraphicsWrapper>();
    public SerializableDictionaryBase<CustomerType, ListGraphicsWrapper> Graphics { get => _graphics; }

    [Serializable]
    public class ListGraphicsWrapper
    {
        [SerializeField] private List<CustomerGraphics> _graphics = new List<CustomerGraphics>();

        public CustomerGraphics GetUniqueGraphics(CustomerController cust, CustomerManager custManager)
        {
            // Lazily filters other occupied REGULAR customers whose order still has food, leaving
            // out the customer being assigned.
            var existingCustomers = custManager.Customers.Where((c => c != cust && c.Occupied &&
                c.CurOrder != null && c.CurOrder.FoodOrderCount() != 0 && c.CurOrder.Type == CustomerType.REGULAR));
            CustomerGraphics newGraphics = null;
            if (cust.CurOrder.Type == CustomerType.REGULAR)
            {
                var existingRegularTypes = existingCustomers.Select((r => r.Graphics.CustType)).Distinct();
                RegularType[] types = { RegularType.MALE1, RegularType.MALE2, RegularType.FEMALE1, RegularType.FEMALE2 };
                // All four regular types are in use, so any model is allowed and only the skin
                // cycle varies.
                if (existingRegularTypes.Count() == 4)
                {
                    newGraphics = _graphics[UnityEngine.Random.Range(0, _graphics.Count)];
                    newGraphics.ChooseUniqueSkin();
                }
                else
                {
                    var candidates = types.Where((t => !existingRegularTypes.Contains(t))).ToArray();
                    // A RegularType value is cast to an index into _graphics, so the list must
                    // follow that enum's order; for example with MALE1 and FEMALE2 in use, MALE2
                    // or FEMALE1 is chosen.
                    newGraphics = _graphics[(int)candidates[UnityEngine.Random.Range(0, candidates.Length)]];
                    newGraphics.ChooseUniqueSkin();
                }
            }
            else
            {
                newGraphics = _graphics[0];
            }
            return newGraphics;
        }
    }
}
