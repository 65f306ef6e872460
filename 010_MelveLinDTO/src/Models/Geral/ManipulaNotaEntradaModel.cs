/*
 * Base input carrying required Empresa, Revenda and UsuarioAplicacao, option flags, optional
 * references and the RegistroAtual record. AlteraNotaEntradaModel extends it with
 * RegistroOriginal.
 */
namespace MelveLin.DTO.Models.Geral
{
    using System.ComponentModel.DataAnnotations;
    using MelveLin.DTO.Models.Faturamento;
    using MelveLin.DTO.Models.Geral;

    public class ManipulaNotaEntradaModel
    {
        /// <summary>
        /// Required cannot reject these non-nullable ints, so an absent value binds as 0 and
        /// passes.
        /// </summary>
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [Required]
        public int UsuarioAplicacao { get; set; }

        public bool ImprimeNota { get; set; }

        public bool ModuloFabrica { get; set; }

        /// <summary>
        /// Property initializers run at construction, so a deserialized request without SerieNota
        /// or Modalidade keeps "EP" and 'V', while an explicit null replaces them.
        /// </summary>
        public string SerieNota { get; set; } = "EP";

        public bool NotaImportada { get; set; }

        public int? ContatoCancelIndevida { get; set; }

        public char? CkbNfRefNotaCancel { get; set; }

        public char? CkbEhConhecTransp { get; set; }

        public long? DespesaNumero { get; set; }

        public string DespesaSerie { get; set; }

        public char? Modalidade { get; set; } = 'V';

        public FatMovimentoCapaDadosModel RegistroAtual { get; set; }
    }
}
