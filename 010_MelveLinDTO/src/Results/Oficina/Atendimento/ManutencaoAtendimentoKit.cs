/*
 * Kit record for a service call, extending IdentificadorBaseAtendimentoModel with the kit identity
 * and description, vehicle model, price and substitute price, an optional contract, finish, four
 * engine fields, three labour percentages, and the call it belongs to.
 */
using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Results.Oficina.Atendimento
{
    public class ManutencaoAtendimentoKit : IdentificadorBaseAtendimentoModel
    {
        public int Kit { get; set; }
        public string ModeloVeiculo { get; set; }
        public string KitFabrica { get; set; }
        public string DesKit { get; set; }
        public decimal PrecoKit { get; set; }
        public char CalculaPreco { get; set; }
        public long? Contrato { get; set; }
        public string DescricaoContrato { get; set; }
        public string TipoContrato { get; set; }
        public string Acabamento { get; set; }
        public string Motor1 { get; set; }
        public string Motor2 { get; set; }
        public string Motor3 { get; set; }
        public string Motor4 { get; set; }
        /// <summary>
        /// The three labour percentages are nullable, so a missing value stays null instead of
        /// becoming zero.
        /// </summary>
        public decimal? PerMontadoraMo { get; set; }
        public decimal? PerRedeMo { get; set; }
        public decimal? PerCliFinalMo { get; set; }
        public decimal PrecoSub { get; set; }
        public long Contato { get; set; }
        public int NroSolicitacao { get; set; }
        /// <summary>
        /// Nullable, unlike Kit and NroSolicitacao, so a kit row may come without a quantity.
        /// </summary>
        public int? Quantidade { get; set; }
        public string TipoServicoOS { get; set; }
    }
}
