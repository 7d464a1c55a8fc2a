/*
 * Holds flat and percent modifiers for attributes and folds them into a base value. Adding routes
 * each modifier into one of two lists by its type. Apply sums the flat amounts for one attribute,
 * clamps the result to the attribute's range, scales it by 100 plus the summed percents, and
 * clamps again. ParseModifiersString turns semicolon-separated text into modifiers, and the string
 * constructor adds them one by one. Removal uses List.Remove, so each call drops only the first
 * equal entry, and removing an entry that is not there does nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TurnBattleSimulation
{
    public class AttributeModifiers
    {
        /// <summary>
        /// Flat modifiers. Every entry has type Value, because AddModifier routes on type and
        /// AddModifiers copies list to matching list.
        /// </summary>
        private List<AttributeModifier> valueModifiers = new List<AttributeModifier>();
        /// <summary>
        /// Every modifier whose type is not Value lands here, so any other type is treated as a
        /// percentage.
        /// </summary>
        private List<AttributeModifier> percentModifiers = new List<AttributeModifier>();

        public AttributeModifiers()
        {

        }

        /// <summary>
        /// The parser skips invalid parts after logging a warning, so this can hold fewer modifiers
        /// than the string has parts.
        /// </summary>
        public AttributeModifiers(string modifiersString, AttributeDefinitions definitions)
        {
            List<AttributeModifier> modifiers = ParseModifiersString(modifiersString, definitions);
            for (int i = 0; i < modifiers.Count; i++)
            {
                AddModifier(modifiers[i]);
            }
        }

        public void AddModifier(AttributeModifier modifier)
        {
            // Any type other than Value takes the percent branch.
            if (modifier.Type == AttributeModifierType.Value)
            {
                valueModifiers.Add(modifier);
            }
            else
            {
                percentModifiers.Add(modifier);
            }
        }

        public void RemoveModifier(AttributeModifier modifier)
        {
            if (modifier.Type == AttributeModifierType.Value)
            {
                valueModifiers.Remove(modifier);
            }
            else
            {
                percentModifiers.Remove(modifier);
            }
        }

        /// <summary>
        /// Copies the other object's entries into the matching lists without re-checking their
        /// type. The same instances end up in both objects, so RemoveModifiers with that object
        /// takes them out again.
        /// </summary>
        public void AddModifiers(AttributeModifiers modifiers)
        {
            for (int i = 0; i < modifiers.valueModifiers.Count; i++)
            {
                this.valueModifiers.Add(modifiers.valueModifiers[i]);
            }
            for (int i = 0; i < modifiers.percentModifiers.Count; i++)
            {
                this.percentModifiers.Add(modifiers.percentModifiers[i]);
            }
        }

        /// <summary>
        /// Each entry in the argument removes one equal entry here. A modifier added twice needs to
        /// be removed twice.
        /// </summary>
        public void RemoveModifiers(AttributeModifiers modifiers)
        {
            for (int i = 0; i < modifiers.valueModifiers.Count; i++)
            {
                this.valueModifiers.Remove(modifiers.valueModifiers[i]);
            }
            for (int i = 0; i < modifiers.percentModifiers.Count; i++)
            {
                this.percentModifiers.Remove(modifiers.percentModifiers[i]);
            }
        }

        public void AddModifiers(List<AttributeModifier> modifiers)
        {
            for (int i = 0; i < modifiers.Count; i++)
            {
                AddModifier(modifiers[i]);
            }
        }

        public void RemoveModifiers(List<AttributeModifier> modifiers)
        {
            for (int i = 0; i < modifiers.Count; i++)
            {
                RemoveModifier(modifiers[i]);
            }
        }

        public int Apply(AttributeValue attributeValue)
        {
            return Apply(attributeValue.Attribute, attributeValue.Value);
        }

        /// <summary>
        /// Worked example for range 0..100 and base 50, with flat +10 and -5 and percents +20 and
        /// -50. The flat sum is 5 and the percent is 100+20-50=70. The value becomes 55, which is
        /// inside the range, then 55*70/100 = 38 after integer truncation.
        /// </summary>
        public int Apply(Attribute attribute, int value)
        {
            int valueModifiersSum = 0;
            for (int i = 0; i < valueModifiers.Count; i++)
            {
                if (valueModifiers[i].Attribute == attribute)
                {
                    valueModifiersSum += valueModifiers[i].Amount;
                }
            }
            // Starts at 100, so with no percent modifiers the value is unchanged. Percent amounts
            // add together and do not multiply: +20 and +30 give 150, not 156.
            int percentModifier = 100;
            for (int i = 0; i < percentModifiers.Count; i++)
            {
                if (percentModifiers[i].Attribute == attribute)
                {
                    percentModifier = percentModifier + percentModifiers[i].Amount;
                }
            }
            // A total below zero, such as -150 giving -50, becomes 0. Scaling then yields 0, which
            // the final clamp lifts to minValue if minValue is above zero.
            if (percentModifier < 0)
            {
                percentModifier = 0;
            }
            value = value + valueModifiersSum;

            // The first clamp runs on the flat result before scaling, so percents apply to a value
            // already inside the range.
            if (value < attribute.minValue)
            {
                value = attribute.minValue;
            }
            else if (value > attribute.maxValue)
            {
                value = attribute.maxValue;
            }

            value = (value * percentModifier / 100);

            // Scaling can push the value back out of range (e.g. 90 at 150% gives 135), so it is
            // clamped a second time.
            if (value < attribute.minValue)
            {
                value = attribute.minValue;
            }
            else if (value > attribute.maxValue)
            {
                value = attribute.maxValue;
            }

            return value;
        }

        /// <summary>
        /// Expected form is "Id+5;Id-3;Id%20". Each part is split on '+', '-' and '%', and the
        /// operator is chosen by testing '+' first, then '-', then '%'. An empty part, such as the
        /// one after a trailing semicolon, matches no operator. It is then logged as invalid and
        /// skipped.
        /// </summary>
        public static List<AttributeModifier> ParseModifiersString(string mods, AttributeDefinitions definitions)
        {
            List<AttributeModifier> modifiers = new List<AttributeModifier>();
            string[] modList = mods.Split(';');
            if (modList != null)
            {
                for (int i = 0; i < modList.Length; i++)
                {
                    string[] split = modList[i].Split(new char[] { '+', '-', '%' });
                    if (split != null)
                    {
                        Attribute attribute = null;
                        int value = 0;
                        AttributeModifierType type = AttributeModifierType.Value;

                        // Only FormatException is caught. An OverflowException from a number too
                        // large for Int32.Parse propagates out of this method.
                        try
                        {
                            if (modList[i].IndexOf("+") != -1)
                            {
                                attribute = definitions.GetAttribute(split[0].Trim());
                                value = Int32.Parse(split[1]);
                                type = AttributeModifierType.Value;
                            }
                            else if (modList[i].IndexOf("-") != -1)
                            {
                                attribute = definitions.GetAttribute(split[0].Trim());
                                // The minus sign is applied here, so "Id-5" stores -5 as a Value
                                // modifier.
                                value = -Int32.Parse(split[1]);
                                type = AttributeModifierType.Value;
                            }
                            else if (modList[i].IndexOf("%") != -1)
                            {
                                attribute = definitions.GetAttribute(split[0].Trim());
                                value = Int32.Parse(split[1]);
                                type = AttributeModifierType.Percent;
                            }
                        }
                        catch (FormatException e)
                        {
                            Debug.LogException(e);
                            // Nulling the attribute makes the check below log a warning and drop
                            // this part.
                            attribute = null;
                        }
                        // Attribute is still null when no operator matched or parsing failed.
                        // GetAttribute's own result is also checked here.
                        if (attribute == null)
                        {
                            Debug.LogWarning("Invalid attributeId: " + split[0] + " while parsing string " + mods);
                        }
                        else
                        {
                            modifiers.Add(new AttributeModifier(attribute, type, value));
                        }
                    }
                }
            }
            return modifiers;
        }
    }
}
