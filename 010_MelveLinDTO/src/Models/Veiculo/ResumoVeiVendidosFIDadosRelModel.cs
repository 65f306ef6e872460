namespace MelveLin.DTO.Models.Veiculo
{
    public class ResumoVeiVendidosFIDadosRelModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string? NomeFantasia { get; set; }
        public string? NomeUsuario { get; set; }
        /// <summary>
        /// Filtros is plain text here, unlike the filter request model.
        /// </summary>
        public string? Filtros { get; set; }
        public string? Cabecalho { get; set; }
    }
}
