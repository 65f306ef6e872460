/*
 * Holds the filter settings for an intermediate vehicle stock search as plain settable properties,
 * with no logic of its own. Callers fill the flags, dates and text filters and pass the object on
 * as one unit.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class BuscaEstoqueIntermediario
    {
        public bool FiltrarVendaDir { get; set; }
        public bool FiltrarDevolucoes { get; set; }
        public bool FiltrarVendido { get; set; }
        /// <summary>
        /// DataRef is a non-nullable DateTime, so it stays DateTime.MinValue unless set; only the
        /// sale dates below can be null.
        /// </summary>
        public DateTime DataRef { get; set; }
        public DateTime? DataInicioVenda { get; set; }
        public DateTime? DataFimVenda { get; set; }
        public string? Chassi { get; set; }
        public string? CodigoVeiculo { get; set; }
        public int? AnoModelo { get; set; }
        /// <summary>
        /// These non-nullable strings have no initializer, so each stays null until a caller
        /// assigns it.
        /// </summary>
        public string EmpresaRevenda { get; set; }
        public string Familia { get; set; }
        public string? TransDevolucaoVenda { get; set; }
        public string Pacotes { get; set; }
        public string Departamento { get; set; }
        public string Situacao { get; set; }
        public string RevendaVendas { get; set; }
        public string? Modelo { get; set; }
        public string? CorExterna { get; set; }
        public string? CorInterna { get; set; }
        /// <summary>
        /// NovoUsadoTodos is a plain int and starts at 0 when not set.
        /// </summary>
        public int NovoUsadoTodos { get; set; }
        public int? ConsiderarRevenda { get; set; }
        public bool ListarVenda { get; set; }
        public bool ListarBonus { get; set; }
        public bool UsaPrecoEdicao { get; set; }
        public bool UsaPrecoPacote { get; set; }
        public bool AtualizaEstMedio { get; set; }
        public bool ListarPedido { get; set; }
        public bool CalcEstoque { get; set; }
        public bool ICarros { get; set; }
        public bool VeiculosSemProposta { get; set; }
        public bool VeiculosComPropostaSemChassiConfirmado { get; set; }
    }

}
