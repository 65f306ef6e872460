/*
 * One item line of a pick list: quantity, unit value, weight and discount, item codes and
 * description, request and contact, main and alternative locations, brand, mechanic, volume,
 * service and attendance types, and a nested list of tool lines.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecItensRomaneioModel
    {
        /// <summary>
        /// Quantidade is double while ValorUnitario is decimal, and C# has no implicit conversion
        /// between them, so a line total needs a cast: (decimal)2.5 * 10.00m gives 25.000.
        /// </summary>
        public double Quantidade { get; set; }
        public decimal ValorUnitario { get; set; }
        public string ItemEstoquePub { get; set; }
        public int NroSolicitacao { get; set; }
        public string DescricaoItemEstoque { get; set; }
        public string ItemEdicao { get; set; }
        public int PesoUnitario { get; set; }
        public string Locacao { get; set; }
        public int CodigoEstoque { get; set; }
        public int Contato { get; set; }
        public string UnidadeMedida { get; set; }
        public string Zona { get; set; }
        public int Rua { get; set; }
        public int Estante { get; set; }
        public string Prateleira { get; set; }
        public int Numero { get; set; }
        public int ValorDesconto { get; set; }
        public List<ItemRomaneioFerramentas> ItemRomaneioFerramentas { get; set; }
        /// <summary>
        /// The alternative location parts are all strings except NumeroAlternativo, unlike Rua,
        /// Estante and Numero of the main location, which are int.
        /// </summary>
        public string LocacaoAlternativa { get; set; }
        public string EstanteAlternativa { get; set; }
        public string Marca { get; set; }
        public string Mecanico { get; set; }
        public int NumeroAlternativo { get; set; }
        public int NumeroVolume { get; set; }
        public string PrateleiraAlternativa { get; set; }
        public string RuaAlternativa { get; set; }
        public string TipoAtendimento { get; set; }
        public string TipoServico { get; set; }
        public string ZonaAlternativa { get; set; }
    }
}
