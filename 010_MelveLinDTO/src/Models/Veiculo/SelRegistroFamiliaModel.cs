namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Both values are plain strings, so any list format inside Selecionados is up to the caller.
    /// </summary>
    public class SelRegistroFamiliaModel
    {
        public string Empresa284 { get; set; }
        public string Selecionados { get; set; }
    }
}
