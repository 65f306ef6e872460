namespace MelveLin.DTO.Models.Geral
{
    /// <summary>
    /// Filtro da seleção de marcas (GER_MARCA)
    /// </summary>
    public class GerMarcaSelRegistro
    {
        /// <summary>
        /// A chave (MARCA) é tratada como texto
        /// </summary>
        public bool ChaveTipoString { get; set; }
        public bool MultiplaEscolha { get; set; }
        public string Selecionados { get; set; }
    }
}
