/*
 * Pairs an attribute with an integer that is always kept inside the attribute's minValue..maxValue
 * range. The constructor and the Value setter both clamp, so with range 0..100 an input of 130 is
 * stored as 100 and -4 as 0.
 */
using System;
using UnityEngine;

namespace TurnBattleSimulation
{
    public class AttributeValue
    {
        private Attribute attribute;
        private int value;

        public AttributeValue(Attribute attribute, int value)
        {
            this.attribute = attribute;
            this.value = value;
            if (this.value < attribute.minValue)
            {
                this.value = attribute.minValue;
            }
            else if (this.value > attribute.maxValue)
            {
                this.value = attribute.maxValue;
            }
        }

        public Attribute Attribute
        {
            get
            {
                return attribute;
            }
        }

        public int Value
        {
            get
            {
                return value;
            }
            // A caller that writes then reads Value gets the clamped figure, which is what
            // AttributeValues.SetAttributeValue returns.
            set
            {
                this.value = value;
                if (this.value < attribute.minValue)
                {
                    this.value = attribute.minValue;
                }
                else if (this.value > attribute.maxValue)
                {
                    this.value = attribute.maxValue;
                }
            }
        }
    }
}
