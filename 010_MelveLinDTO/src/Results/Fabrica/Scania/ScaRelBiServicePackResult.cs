/*
 * Flat record of company, dealer, vehicle, customer, order, totals, service and item values, with
 * no validation attributes. TotalGeral is stored as supplied and is not summed from the other
 * totals here. Both dates are strings, so no format or order is enforced.
 */
namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaRelBiServicePackResult
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Concessionaria { get; set; }
        public string IdentificacaoVeiculo { get; set; }
        public string DescricaoModelo { get; set; }
        public int AnoFabricacao { get; set; }
        public string ClienteNome { get; set; }
        public int ClienteCodigo { get; set; }
        public int NroOs { get; set; }
        public string TipoOs { get; set; }
        public string NomeMotorista { get; set; }
        public string CelularMotorista { get; set; }
        public double TotalMercadorias { get; set; }
        public double TotalCombustiveisLubrificantes { get; set; }
        public double TotalServicosTerceiros { get; set; }
        public double TotalServicosProprios { get; set; }
        public double TotalGeral { get; set; }
        public string DescricaoServicosProprios { get; set; }
        /// <summary>
        /// These are nullable, so a missing time stays null instead of 0, unlike the double totals
        /// above.
        /// </summary>
        public double? TempoPrevisto { get; set; }
        public double? TempoAplicado { get; set; }
        public string SiglaMecanico { get; set; }
        public double ValorCobrado { get; set; }
        public int Linha { get; set; }
        public string Produto { get; set; }
        public double QuantidadeItem { get; set; }
        public string DataAbertura { get; set; }
        public int Km { get; set; }
        public string Cidade { get; set; }
        public string Placa { get; set; }
        public string Agrupamento { get; set; }
        public int FilialDeb { get; set; }
        public int DeptoDeb { get; set; }
        public int DeptoCred { get; set; }
        public string DataFechamento { get; set; }
        /// <summary>
        /// These nullable codes stay null when unset, while the other int members read as 0.
        /// </summary>
        public int? SkillCode { get; set; }
        public int? LocalSkillCode { get; set; }
    }
}
