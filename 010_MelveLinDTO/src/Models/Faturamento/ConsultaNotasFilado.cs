/*
 * Request and result shapes for selecting notes and importing future-delivery orders. Both
 * selection requests extend BuscaSelRegistro with required Empresa and Revenda and a client; the
 * parts variant also carries the already-selected notes as a string. The import request takes both
 * selection strings and a flag, and the result returns four button enable flags.
 */
using System.ComponentModel.DataAnnotations;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Faturamento
{
    public class SelRegistroNfRequest : BuscaSelRegistro
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        public long Cliente { get; set; }
    }

    public class SelRegistroNfPecaRequest : BuscaSelRegistro
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        public int Cliente { get; set; }
        public string NfsSelecionadas { get; set; }
    }

    public class RealizaImportarEncomRecFuturoRequest : FatMovimentoCapaBaseModel
    {
        public int Cliente { get; set; }
        public string NfsSelecionadas { get; set; }
        public string NfPecaSelecionadas { get; set; }
        public char? EncomendaEntregaFutura { get; set; }
    }

    public class RealizaImportarEncomRecFuturoResult
    {
        public bool NavManutencaoEnabled { get; set; }
        public bool BtnAlterarEnabled { get; set; }
        public bool BtnIncluirPecaEnabled { get; set; }
        public bool BtnExcluirPecaEnabled { get; set; }
    }
}
