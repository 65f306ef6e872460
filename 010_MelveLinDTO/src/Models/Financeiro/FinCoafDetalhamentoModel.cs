/*
 * The base class holds the EMPRESA, REVENDA and CONTATO key, with Contato as a long, and the
 * derived model adds optional DES_DETALHAMENTO text.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Financeiro
{
    public class FinCoafDetalhamentoBaseModel
    {
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Column("CONTATO")]
        public long Contato { get; set; }
    }

    public class FinCoafDetalhamentoModel : FinCoafDetalhamentoBaseModel
    {
        [Column("DES_DETALHAMENTO")]
        public string? DesDetalhamento { get; set; }
    }
}
