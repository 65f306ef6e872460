/*
 * Carries Empresa, Revenda, a TimeVenda number, a Vendedores string and a PerguntaIgnorarTime
 * flag.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class RequestTimeVendaVendedor
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int TimeVenda { get; set; }
        public string Vendedores { get; set; }

        /// <summary>
        /// The pattern must match the whole string, so only "S" or "N" pass; null or empty skips
        /// the check.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "Apenas as letras S ou N são permitidas.")]
        public string PerguntaIgnorarTime { get; set; }
    }
}
