
/*
 * Holds an integration result, which is the base registration result plus the returned parts; both
 * constructors pass their arguments unchanged to the base class.
 */
namespace MelveLin.DTO.Models.Parcerias
{
    public class RetornoIntegracaoSimovaBeltaroModel : RetornoRegistroSimovaBeltaroModel
    {
        public RetornoIntegracaoSimovaBeltaroModel(bool sucesso, string mensagem) : base(sucesso, mensagem) { }

        public RetornoIntegracaoSimovaBeltaroModel(bool sucesso, string mensagem, string id, string integrou) : base(sucesso, mensagem, id, integrou) { }

        /// <summary>
        /// Neither constructor sets this, so it stays null until it is assigned.
        /// </summary>
        public PecasDevolucaoSimovaModel[] PecasDevolvidas { get; set; }
    }
}
