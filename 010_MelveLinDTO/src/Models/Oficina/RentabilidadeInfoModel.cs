/*
 * Groups item, order, client, transaction and department codes, frete and taxa settings, a
 * PctDesconto and a list of PecPecaBalcaoModel items from the Pecas namespace.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Pecas;

namespace MelveLin.DTO.Models.Oficina
{
    public class RentabilidadeInfoModel
    {
        public int CodItemEstoque { get; set; }
        public int NroOrdem { get; set; }
        public string UfCliente { get; set; }
        public string CodigoTransacao { get; set; }
        public int CodigoDepartamento { get; set; }
        public int CodigoOrigem { get; set; }
        public int? NrCliente { get; set; }
        public double ValTaxa { get; set; }
        /// <summary>
        /// CalculoRentabilidade is a nullable char, while TipoRentabilidade below is a plain char
        /// that defaults to '\0' when unset.
        /// </summary>
        public char? CalculoRentabilidade { get; set; }
        public bool ConsideraFreteDestinario { get; set; }
        public bool ConsideraFreteEmitente { get; set; }
        public string FretePorConta { get; set; }
        public int IndicadorPresenca { get; set; }
        public bool CustoFin { get; set; }
        public char TipoRentabilidade { get; set; }
        public double Taxa { get; set; }
        public double Frete { get; set; }
        /// <summary>
        /// PctDesconto is decimal while Taxa and Frete are double, and C# has no implicit
        /// conversion between them, so combining them needs an explicit cast.
        /// </summary>
        public decimal PctDesconto { get; set; }
        public bool MostraRentabilidadesNova { get; set; }
        public List<PecPecaBalcaoModel> Itens { get; set; }
    }
}
