namespace MelveLin.DTO.Models.CRM
{
    public class CacTipoAtendimentoModel : CacTipoAtendimentoBaseModel
    {
        public int Empresa { get; set; }
        public long CodTipoAtendimento { get; set; }
    }
}
