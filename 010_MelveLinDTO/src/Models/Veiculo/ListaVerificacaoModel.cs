/*
 * Pairs a ListaVerificacao number with its description, with no validation rules.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    #region Model
    public class ListaVerificacaoModel
    {
        public int ListaVerificacao { get; set; }
        public string DescricaoListaVerificacao { get; set; }
    }
    #endregion Model
}
