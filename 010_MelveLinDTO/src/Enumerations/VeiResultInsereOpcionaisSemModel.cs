namespace MelveLin.DTO.Enumerations
{
    public class VeiResultInsereOpcionaisSemModel
    {
        public string Opcional { get; set; }
    }
}
