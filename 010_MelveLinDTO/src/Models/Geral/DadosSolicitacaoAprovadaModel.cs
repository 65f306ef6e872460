/*
 * Carries the key and requested amounts of one approval request, plus the approver's name as text.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class DadosSolicitacaoAprovadaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public long Aprovacao { get; set; }
        public int Funcao { get; set; }
        public int UsuarioSolic { get; set; }
        public char? Aprovado { get; set; }
        public decimal? ValSolicitado { get; set; }
        public decimal? ValSolicitadoMo { get; set; }
        /// <summary>
        /// These percentages are decimal, but they are double in GerAprovacaoCompletaModel, so
        /// copying between the two models needs an explicit conversion.
        /// </summary>
        public decimal? PerSolicitado { get; set; }
        public decimal? PerSolicitadoMo { get; set; }
        public string AprovadorNome { get; set; }
    }
}
