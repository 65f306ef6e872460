/*
 * Holds the data exchanged about a service visit: the company, branch, contact and user keys, the
 * version and dates of an application, and the options and benefits offered for an item. The
 * option model derives its discount figures on each read by summing the Valor of its Beneficios,
 * so they always reflect the current list. No value is cached, and Clone copies are shallow.
 */
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.DTO.Models.BeltaroPromo.Motor
{
    public class BeltaroPromoAtendimentoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int Usuario { get; set; }
    }

    /// <summary>
    /// DtaAplicacao is non-nullable, so it defaults to DateTime.MinValue until set, while DtaEnvio
    /// can stay null.
    /// </summary>
    public class BeltaroPromoItenDataModel
    {
        public string MapVersion { get; set; }
        public DateTime DtaAplicacao { get; set; }
        public string Transacao { get; set; }
        public DateTime? DtaEnvio { get; set; }
    }

    public class BeltaroPromoItemSugestaoModel
    {
        public string Sugestao { get; set; }
    }

    public class BeltaroPromoBeneficioItemModel : ICloneable
    {
        public string Promocao { get; set; }
        public string TipoBeneficio { get; set; }
        public string Mensagem { get; set; }
        public string Beneficio { get; set; }
        public decimal Quantidade { get; set; }
        public double Percentual { get; set; }
        public double Valor { get; set; }
        public int Sequencia { get; set; }
        /// <summary>
        /// MemberwiseClone gives a shallow copy, and since every member is a string or a number,
        /// the copy shares nothing that can be changed in place.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }

    public class BeltaroPromoItemPromocaoModel
    {
        public List<BeltaroPromoItemSugestaoModel> Sugestoes { get; set; }
        public List<BeltaroPromoItemOpcaoModel> Opcoes { get; set; }
        public BeltaroPromoItemOpcaoModel OpcaoSelecionada { get; set; }
        public int OpcaoSelecionadaAtendimento { get; set; }
    }

    public class BeltaroPromoItemOpcaoModel : ICloneable
    {
        public int Opcao { get; set; }
        /// <summary>
        /// Null Beneficios gives 0, and an empty list sums to 0. A negative sum is passed on as is,
        /// unlike in the two properties below. For Valor 10 and 5.5, the sum 15.5 goes through
        /// Trunca(4) and back to double.
        /// </summary>
        public double DescontoTotal
        {
            get
            {
                if (this.Beneficios is null)
                    return 0;

                return (double)((decimal)this.Beneficios.Sum(x => x.Valor)).Trunca(4);
            }
        }
        /// <summary>
        /// A null list or a sum of zero or less returns 0. Otherwise, benefits summing to 15.5 with
        /// QuantidadeSolicitada 3 give 5.1666…, which is passed to Trunca(4). If
        /// QuantidadeSolicitada is 0 and the sum is positive, decimal division throws
        /// DivideByZeroException.
        /// </summary>
        public double DescontoUnitario
        {
            get
            {
                if (this.Beneficios is null || (decimal)this.Beneficios.Sum(x => x.Valor) <= 0m)
                    return 0;

                return (double)((decimal)this.Beneficios.Sum(x => x.Valor) / this.QuantidadeSolicitada).Trunca(4);
            }
        }
        /// <summary>
        /// For a sum of 15.5, ValUnitario 20 and QuantidadeSolicitada 3, the result is 1550 / 60 =
        /// 25.8333…, which is passed to Trunca(4). A zero unit price or quantity with a positive
        /// sum throws DivideByZeroException.
        /// </summary>
        public double PercentualDesconto
        {
            get
            {
                if (this.Beneficios is null || (decimal)this.Beneficios.Sum(x => x.Valor) <= 0m)
                    return 0;

                return (double)((decimal)this.Beneficios.Sum(x => x.Valor) * 100 / (this.ValUnitario * this.QuantidadeSolicitada)).Trunca(4);
            }
        }

        /// <summary>
        /// Gives one line per benefit, with its Valor formatted as N2 in the current culture. A
        /// null list gives an empty string.
        /// </summary>
        public string Mensagem
        {
            get
            {
                return string.Join(Environment.NewLine, this.Beneficios?.Select(x => x.Mensagem + " - R$" + x.Valor.ToString("N2")) ?? new List<string>());
            }
        }

        public int Sequencia { get; set; }
        public string MapVersion { get; set; }
        public decimal QuantidadeSolicitada { get; set; }
        public decimal ValUnitario { get; set; }
        public long? IdLog { get; set; }
        public List<BeltaroPromoBeneficioItemModel> Beneficios { get; set; }
        /// <summary>
        /// The copy shares the same Beneficios list, so adding or removing benefits on either
        /// object changes what both see.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
