/*
 * Pairs a required Empresa with Selecionados, a single string whose selection format is left to
 * its consumer.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral

{
    public class SelRegistroGerCodigoTributacaoModel
    {
        [Required]
        public int Empresa { get; set; }

        public string Selecionados { get; set; }
    }
}
