namespace MelveLin.DTO.Models.CRM
{
    public class UltimoInteresseClienteModel
    {
        public long Interesse { get; set; }
        /// <summary>
        /// Empresa and family joined by a dot, e.g. "1.20".
        /// </summary>
        public string Familia { get; set; }
        public string NovoUsado { get; set; }
        public string Marca { get; set; }
        public string MarcaDescricao { get; set; }
    }
}
