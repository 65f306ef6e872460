/*
 * Holds a row whose codTipoAtendimento is an int, not the long of CacTipoAtendimentoBaseModel.
 */
namespace MelveLin.DTO.Models.CRM.Cadastros
{
    public class ManutencaoTipoAtendimentoModels
    {
        public int empresa { get; set; }
        public int codTipoAtendimento { get; set; }
        public string descricao { get; set; }
        public char? efetivo { get; set; }
    }
}
