/*
 * Formats a string against a mask, one mask character at a time. C or c copies any input
 * character, A or a accepts a letter or digit, 0 and 9 accept a digit, and # accepts a digit or
 * sign. Any other mask character is written literally without consuming input. Each handler
 * receives the input index and returns the next one, and a rejected input character is replaced by
 * the placeholder but still consumed.
 */
using System;
using System.Text;

namespace MelveLin.Utils.Geral
{
    public class MaskFormatter
    {
        private readonly string mask;
        private readonly string placeholder;

        /// <summary>
        /// With the default empty placeholder, rejected characters and unfilled positions leave
        /// nothing behind, so the result can be shorter than the mask.
        /// </summary>
        public MaskFormatter(string mask, string placeholder = "")
        {
            this.mask = mask;
            this.placeholder = placeholder;
        }

        /// <summary>
        /// For example, mask 00/00 with input 1a34 and placeholder _ gives 1_/34. Input 12 with the
        /// same mask gives 12___, because positions after the input ends, including the slash, get
        /// the placeholder.
        /// </summary>
        public string FormatText(string input)
        {
            if (string.IsNullOrEmpty(mask))
            {
                throw new InvalidOperationException("A máscara não pode estar vazia.");
            }

            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }

            var formattedInput = new StringBuilder();
            int inputIndex = 0;

            foreach (var maskChar in mask)
            {
                // Literal mask characters are written only while input remains. After that, the
                // else branch writes the placeholder even for a colon or slash.
                if (inputIndex < input.Length)
                {
                    inputIndex = HandleMaskCharacter(maskChar, input, inputIndex, formattedInput);
                }
                else
                {
                    formattedInput.Append(placeholder);
                }
            }

            return formattedInput.ToString();
        }

        private int HandleMaskCharacter(char maskChar, string input, int inputIndex, StringBuilder formattedInput)
        {
            switch (maskChar)
            {
                case 'C':
                case 'c':
                    return HandleOptionalCharacter(input, inputIndex, formattedInput);

                case 'A':
                case 'a':
                    return HandleOptionalAlphanumericCharacter(input, inputIndex, formattedInput);

                case '0':
                case '9':
                    return HandleOptionalNumericCharacter(input, inputIndex, formattedInput);

                case '#':
                    return HandleOptionalNumericAndSignCharacter(input, inputIndex, formattedInput);

                // The colon and slash cases produce the same output as the default branch.
                case ':':
                    formattedInput.Append(':');
                    break;

                case '/':
                    formattedInput.Append('/');
                    break;

                default:
                    formattedInput.Append(maskChar);
                    break;
            }

            return inputIndex;
        }

        /// <summary>
        /// Copies whatever character is at the index and moves past it.
        /// </summary>
        private int HandleOptionalCharacter(string input, int inputIndex, StringBuilder formattedInput)
        {
            // Processa o caractere informado se existir
            if (inputIndex < input.Length)
            {
                formattedInput.Append(input[inputIndex]);
                return inputIndex + 1;
            }

            formattedInput.Append(placeholder);
            return inputIndex;
        }

        private int HandleOptionalAlphanumericCharacter(string input, int inputIndex, StringBuilder formattedInput)
        {
            if (inputIndex < input.Length && char.IsLetterOrDigit(input[inputIndex]))
            {
                formattedInput.Append(input[inputIndex]);
            }
            else
            {
                formattedInput.Append(placeholder);
            }

            // The index advances even when the character is rejected, so the next mask position
            // reads the next input character rather than retrying this one.
            return inputIndex + 1;
        }

        private int HandleOptionalNumericCharacter(string input, int inputIndex, StringBuilder formattedInput)
        {
            if (inputIndex < input.Length && char.IsDigit(input[inputIndex]))
            {
                formattedInput.Append(input[inputIndex]);
            }
            else
            {
                formattedInput.Append(placeholder);
            }

            return inputIndex + 1;
        }

        private int HandleOptionalNumericAndSignCharacter(string input, int inputIndex, StringBuilder formattedInput)
        {
            // Plus and minus are accepted at any # position, not only at the first.
            if (inputIndex < input.Length && (char.IsDigit(input[inputIndex]) || input[inputIndex] == '+' || input[inputIndex] == '-'))
            {
                formattedInput.Append(input[inputIndex]);
            }
            else
            {
                formattedInput.Append(placeholder);
            }

            return inputIndex + 1;
        }
    }
}
