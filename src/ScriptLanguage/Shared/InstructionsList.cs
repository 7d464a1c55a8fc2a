/*
 * Encodes bytecode as a flat byte list: each opcode is its enum value cast to one byte, and a
 * 16-bit parameter follows in two bytes, low byte first. The Add calls return the opcode's
 * position so the parameter can be rewritten later with SetParameter. Positions are not symmetric:
 * GetInstruction and SetParameter take the opcode's position, while GetParameterOffsetted takes
 * the position one past it.
 */
using System.Collections.Generic;

namespace ScriptLanguage.Shared
{
    /// <summary>
    /// A function's bytecode: one slot per opcode, two slots per 16-bit parameter, which follows
    /// its opcode. Jump parameters are relative to the slot after the parameter.
    /// </summary>
    public class InstructionsList
    {
        /// <summary>
        /// Each member is stored as its byte value, so the member order is the encoding. Inserting
        /// or reordering members changes what existing bytecode means.
        /// </summary>
        public enum InstructionsEnum
        {
            INST_NULL,
            INST_RETURN,
            INST_JUMP,
            INST_JUMP_IF_ZERO,
            INST_CALL_FUNCTION,
            INST_CALL_GLOBAL_FUNCTION,
            INST_CALL_OBJECT_FUNCTION,
            INST_STACK_POP,
            INST_STACK_DUP,
            INST_STACK_PUSH_INT,
            INST_STACK_PUSH_FLOAT,
            INST_STACK_PUSH_STRING,
            INST_STACK_PUSH_OBJECT_NULL,
            INST_STACK_PUSH_VAR_INT,
            INST_STACK_PUSH_VAR_FLOAT,
            INST_STACK_PUSH_VAR_STRING,
            INST_STACK_PUSH_VAR_OBJECT,
            INST_STACK_POP_VAR_INT,
            INST_STACK_POP_VAR_FLOAT,
            INST_STACK_POP_VAR_STRING,
            INST_STACK_POP_VAR_OBJECT,
            INST_STACK_PUSH_OBJECT_VAR,
            INST_STACK_POP_OBJECT_VAR,
            INST_ADD_INT,
            INST_SUB_INT,
            INST_MULT_INT,
            INST_DIV_INT,
            INST_ADD_FLOAT,
            INST_SUB_FLOAT,
            INST_MULT_FLOAT,
            INST_DIV_FLOAT,
            INST_INC_INT,
            INST_DEC_INT,
            INST_NEGATE_INT,
            INST_NEGATE_FLOAT,
            INST_INT_TO_FLOAT,
            INST_FLOAT_TO_INT,
            INST_CONCAT_STRING,
            INST_COMPARE_STRING,
            INST_COMPARE_OBJECT,
            INST_AND,
            INST_OR,
            INST_NOT,
            INST_ISZERO_INT,
            INST_ISZERO_FLOAT,
            INST_ISPOSITIVE_INT,
            INST_ISPOSITIVE_FLOAT,
            INST_ISPOSITIVEORZERO_INT,
            INST_ISPOSITIVEORZERO_FLOAT,
        }

        private List<byte> slots;

        /// <summary>
        /// capacity is only the starting size; the list grows as slots are added.
        /// </summary>
        public InstructionsList(int capacity)
        {
            slots = new List<byte>(capacity);
        }

        /// <summary>
        /// The Add functions return the position of the opcode.
        /// </summary>
        public int AddInstruction(InstructionsEnum instruction)
        {
            slots.Add((byte)instruction);
            return slots.Count - 1;
        }

        public int AddInstruction(InstructionsEnum instruction, short parameter)
        {
            int pos = AddInstruction(instruction);
            // Two zero bytes reserve the parameter's slots before SetParameter fills them. On an
            // empty list, AddInstruction(INST_JUMP, 5) returns 0 and leaves slots 2, 5, 0.
            slots.Add(0);
            slots.Add(0);
            SetParameter(pos, parameter);
            return pos;
        }

        public int GetInstructions()
        {
            // A single instruction with a parameter counts as 3.
            return slots.Count;
        }

        /// <summary>
        /// Writes the parameter of the opcode at instructionPosition.
        /// </summary>
        public void SetParameter(int instructionPosition, short parameter)
        {
            // instructionPosition must be an opcode that has a parameter. For example, -2 (0xFFFE)
            // is stored as 0xFE then 0xFF.
            slots[instructionPosition + 1] = (byte)(parameter & 0xff);
            slots[instructionPosition + 2] = (byte)((parameter >> 8) & 0xff);
        }

        public InstructionsEnum GetInstruction(int offset)
        {
            return (InstructionsEnum)slots[offset];
        }

        /// <summary>
        /// Reads the parameter whose first slot is at offset.
        /// </summary>
        public short GetParameterOffsetted(int offset)
        {
            // Rebuilds the value low byte first: 0xFE, 0xFF gives 0xFFFE, which the cast turns
            // back into -2, so negative parameters round-trip.
            return (short)(slots[offset] | (slots[offset + 1] << 8));
        }
    }
}
