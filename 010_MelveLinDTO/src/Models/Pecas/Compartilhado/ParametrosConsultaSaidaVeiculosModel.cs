namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    /// <summary>
    /// Carries the search filters for vehicle exits. The string filters can be null, DataInicio,
    /// DataFim and Fornecedor are nullable, and only Empresa and Revenda must have a value.
    /// </summary>
    public class ParametrosConsultaSaidaVeiculosModel
    {
        public string Codigo { get; set; }
        public string Placa { get; set; }
        public string Modelo { get; set; }
        public string Cor { get; set; }
        public string Chassi { get; set; }
        public string Situacao { get; set; }
        public DateTime? DataInicio { get; set; }
        public DateTime? DataFim { get; set; }
        public string TipoTransacao { get; set; }
        public int? Fornecedor { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
