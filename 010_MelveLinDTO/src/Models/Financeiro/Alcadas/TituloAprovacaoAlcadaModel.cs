/*
 * Extends FinTituloModel with three values read from the DTA_AUTORIZA_PAGAMENTO,
 * USUARIO_AUTORIZA_PAGTO and AUTORIZA_PAGAMENTO columns; the last is held as a single char flag.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Financeiro.Alcadas
{
    public class TituloAprovacaoAlcadaModel : FinTituloModel
    {
        [Column("DTA_AUTORIZA_PAGAMENTO")]
        public DateTime DataAprovacao { get; set; }

        [Column("USUARIO_AUTORIZA_PAGTO")]
        public string UsuarioAprovacao { get; set; }

        [Column("AUTORIZA_PAGAMENTO")]
        public char Aprovado { get; set; }
    }
}
