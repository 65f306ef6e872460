/*
 * One part line on a service call, with quantities, prices, discounts and tax amounts held as
 * doubles. ValDescontoTotal, ValTotal and ValTotalImpostos are computed on each read from the
 * stored fields, and CorLinha picks a row colour from the approval fields.
 */
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Results.Oficina.Atendimento
{
    public class ManutencaoAtendimentoPecasItem
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int NroSolicitacao { get; set; }
        public int NroLancamento { get; set; }
        public int? Kit { get; set; }
        public int ItemEstoque { get; set; }
        public string ItemEstoquePub { get; set; }
        public double Quantidade { get; set; }
        public double QtdAlocada { get; set; }
        public string Descricao { get; set; }
        public double ValUnitario { get; set; }
        public double ValDesconto { get; set; }
        public double ValDescontoBeltaroPromo { get; set; }
        /// <summary>
        /// Adds the two discounts but leaves out ValDescontoFranquia, which ValTotal does subtract.
        /// </summary>
        public double ValDescontoTotal => ValDesconto + ValDescontoBeltaroPromo;
        public double ValDescontoFranquia { get; set; }
        /// <summary>
        /// Gross price less all three discounts, rounded with Arredonda(2): 2 × 50.00 less a 10
        /// discount and a 5 franchise discount gives 85.
        /// </summary>
        public double ValTotal => (ValUnitario * Quantidade - (ValDesconto + ValDescontoBeltaroPromo + ValDescontoFranquia)).Arredonda(2);
        public long? IdCesta { get; set; }
        public int? Mecanico { get; set; }
        public string DesMecanico { get; set; }
        public double ValDescontoIrrf { get; set; }
        public double ValPcc { get; set; }
        public double ValIpi { get; set; }
        public double ValIcmsComoDesconto { get; set; }
        public double ValFcpSt { get; set; }
        public double ValIcmsRetido { get; set; }

        /// <summary>
        /// IPI, withheld ICMS and FCP ST add to the total, PCC and IRRF subtract;
        /// ValIcmsComoDesconto is not included.
        /// </summary>
        public double ValTotalImpostos => ValIpi + ValIcmsRetido + ValFcpSt - ValPcc - ValDescontoIrrf;
        public long? Aprovacao { get; set; }
        public char? Aprovado { get; set; }
        public string ObservacaoAprovacao { get; set; }

        /// <summary>
        /// Gray when an approval exists and Aprovado is neither 'S' nor 'N', Olive when it is 'N',
        /// Black when it is 'S' or when Aprovacao is null or zero.
        /// </summary>
        public string CorLinha
        {
            get
            {
                if (this.Aprovacao.GetValueOrDefault() != 0)
                {
                    if (this.Aprovado != 'S')
                    {
                        if (this.Aprovado != 'N')
                        {
                            return "Gray";
                        }

                        return "Olive";
                    }

                    return "Black";
                }

                return "Black";
            }
        }
        public byte[] Imagem { get; set; }
    }
}
