/*
 * Holds a whole-number credit limit together with a status text.
 */
namespace MelveLin.DTO.Models.Parcerias
{
    public class CreditLimit
    {
        public int CreditLimitValue { get; set; }
        /// <summary>
        /// Defaults to an empty string, so an unset status serializes as "" rather than null.
        /// </summary>
        public string CreditStatus { get; set; } = ""; 
    }
}
