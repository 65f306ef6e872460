/*
 * Adds Descricao and the Efetivo flag, both strings, to the key.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacTipoAtendimentoModel : CacTipoAtendimentoBaseModel
    {
        public string Descricao { get; set; }
        public string Efetivo { get; set; }
    }
}
