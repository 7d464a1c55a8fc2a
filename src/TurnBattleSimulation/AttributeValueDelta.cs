/*
 * Records a requested change to one attribute and, once it has been applied, the value before and
 * after. Entity.ModifyAttributeValue reads Amount, applies it, then calls
 * SetOriginalAndFinalValue. That call rewrites Amount to the change that actually took effect
 * after clamping, while OriginalAmount keeps the requested figure.
 */
using System;
using UnityEngine;

namespace TurnBattleSimulation
{
    public class AttributeValueDelta
    {
        private Attribute attribute;
        private int amount;
        private int originalAmount;

        private int originalValue;
        private int finalValue;

        public AttributeValueDelta(Attribute attribute, int amount)
        {
            this.attribute = attribute;
            this.amount = amount;
            this.originalAmount = amount;
        }

        public Attribute Attribute
        {
            get
            {
                return attribute;
            }
        }

        public int Amount
        {
            get
            {
                return amount;
            }
        }

        public int OriginalAmount
        {
            get
            {
                return originalAmount;
            }
        }

        public int OriginalValue
        {
            get
            {
                return originalValue;
            }
        }

        public int FinalValue
        {
            get
            {
                return finalValue;
            }
        }

        /// <summary>
        /// Resets both the current and original amount. OriginalValue and FinalValue from an
        /// earlier application are left as they were.
        /// </summary>
        public void SetAmount(int amount)
        {
            this.amount = amount;
            this.originalAmount = amount;
        }

        /// <summary>
        /// Copies only the attribute and the current amount. The clone's OriginalAmount equals that
        /// amount, and its before and after values start at zero.
        /// </summary>
        public AttributeValueDelta Clone()
        {
            return new AttributeValueDelta(attribute, amount);
        }

        /// <summary>
        /// For id "hp", 5 gives "hp+5" and -3 gives "hp-3"; the minus sign comes from the number
        /// itself.
        /// </summary>
        public override string ToString()
        {
            if (amount >= 0)
            {
                return attribute.id + "+" + amount;
            }
            else
            {
                return attribute.id + amount;
            }
        }

        /// <summary>
        /// Example: health 20 hit by a delta of -30 with minValue 0 stores 0. The delta then holds
        /// OriginalValue 20, FinalValue 0 and Amount -20, while OriginalAmount stays -30.
        /// </summary>
        public void SetOriginalAndFinalValue(int originalValue, int finalValue)
        {
            this.originalValue = originalValue;
            this.finalValue = finalValue;
            this.amount = finalValue - originalValue;
        }
    }
}
