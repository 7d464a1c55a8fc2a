/*
 * Stores an entity's base attribute values and combines them with modifiers on read. Lookup is a
 * linear search comparing attributes with ==. An attribute never set reads as its defaultValue
 * before modifiers are applied, and writes store only the base value, never the modified one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TurnBattleSimulation
{
    public class AttributeValues
    {
        private List<AttributeValue> attributeValues = new List<AttributeValue>();

        public AttributeValues()
        {

        }

        /// <summary>
        /// The found base value, or defaultValue if none is found, is passed through
        /// modifiers.Apply, so the result is both modified and clamped.
        /// </summary>
        public int GetAttributeValue(Attribute attribute, AttributeModifiers modifiers)
        {
            int value = attribute.defaultValue;
            for (int i = 0; i < attributeValues.Count; i++)
            {
                if (attributeValues[i].Attribute == attribute)
                {
                    value = attributeValues[i].Value;
                    break;
                }
            }

            value = modifiers.Apply(attribute, value);
            return value;
        }

        /// <summary>
        /// Returns the stored, clamped base value, not the modified value that GetAttributeValue
        /// would report.
        /// </summary>
        public int SetAttributeValue(Attribute attribute, int value)
        {
            AttributeValue attributeValue = null;
            for (int i = 0; i < attributeValues.Count; i++)
            {
                if (attributeValues[i].Attribute == attribute)
                {
                    attributeValue = attributeValues[i];
                    break;
                }
            }

            if (attributeValue == null)
            {
                attributeValue = new AttributeValue(attribute, value);
                attributeValues.Add(attributeValue);
            }

            // This runs for new and existing entries alike. For a new entry the constructor has
            // already clamped the same value.
            attributeValue.Value = value;

            return attributeValue.Value;
        }
    }
}
