namespace MelveLin.DTO.Models.CRM
{
    public class CacTipoAtendimentoModel : CacTipoAtendimentoBaseModel
    {
        public int Empresa { get; set; }
        public long CodTipoAtendimento { get; set; }
        public string Descricao { get; set; }
        public string Efetivo { get; set; }
    }
}
