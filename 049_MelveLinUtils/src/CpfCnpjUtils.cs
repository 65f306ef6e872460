/*
 * Checks whether a string is a valid CPF. The input is trimmed and has its dots, hyphens and
 * slashes removed, then it must be exactly eleven ASCII digits and not one digit repeated. Both
 * check digits are then recomputed from the first nine digits with CalculateDigit and compared
 * with the last two.
 */
namespace MelveLin.Utils
{
    public static class CpfCnpjUtils
    {
        private static string RemoveSpecialCharacters(string input)
        {
            return input.Trim().Replace(".", "").Replace("-", "").Replace("/", "");
        }

        /// <summary>
        /// Only trims and removes dots, hyphens and slashes, so letters or inner spaces stay in the
        /// result.
        /// </summary>
        public static string OnlyNumbers(string cpfCnpj)
        {
            return RemoveSpecialCharacters(cpfCnpj);
        }

        public static bool IsCpf(string cpf)
        {
            if (string.IsNullOrEmpty(cpf))
            {
                return false;
            }

            // Only dots, hyphens and slashes are removed, so any other character makes the length
            // test or the digit test fail.
            cpf = RemoveSpecialCharacters(cpf);

            if (cpf.Length != 11)
            {
                return false;
            }

            foreach (char c in cpf)
            {
                if (c < '0' || c > '9')
                {
                    return false;
                }
            }

            int i;
            for (i = 0; i < 10; i++)
            {
                // Builds "00000000000" through "99999999999"; these pass the check-digit
                // arithmetic but are rejected here.
                if (new string(i.ToString()[0], 11) == cpf)
                {
                    return false;
                }
            }

            string temp = cpf[..9];
            int[] multiplicadores1 = new[] { 10, 9, 8, 7, 6, 5, 4, 3, 2 };
            int[] multiplicadores2 = new[] { 11, 10, 9, 8, 7, 6, 5, 4, 3, 2 };

            string digito1 = CalculateDigit(temp, multiplicadores1);
            temp += digito1;

            string digito2 = CalculateDigit(temp, multiplicadores2);
            // cpf has exactly eleven characters at this point, so EndsWith compares positions 10
            // and 11 with the two computed digits.
            return cpf.EndsWith(digito1 + digito2);
        }

        /// <summary>
        /// Weights the first multiplicadores.Length digits and sums them. For example, "111444777"
        /// with weights 10..2 sums to 162, which gives a first digit of 3. Then "1114447773" with
        /// weights 11..2 sums to 204, which gives 5.
        /// </summary>
        private static string CalculateDigit(string cpf, int[] multiplicadores)
        {
            int soma = 0;
            for (int i = 0; i < multiplicadores.Length; i++)
            {
                soma += int.Parse(cpf[i].ToString()) * multiplicadores[i];
            }

            // A remainder of 0 or 1 yields "0". Remainders 2 to 10 yield 9 down to 1, so the
            // result is always one digit.
            int resto = soma % 11;

            if (resto >= 2)
            {
                return (11 - resto).ToString();
            }
            else
            {
                return "0";
            }
        }


    }
}
