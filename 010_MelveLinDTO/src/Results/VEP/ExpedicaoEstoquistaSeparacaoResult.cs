/*
 * Describes one separation screen: the contact, its client, times and totals, plus a list of
 * SeparacaoItemModel entries. TextoBotao reads that list to choose the button label, so the label
 * follows the items' Motivo values. UsuarioExpedicao is a separate pair of optional values: a user
 * code and a delivery time.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Results.VEP
{
    public class ExpedicaoEstoquistaSeparacaoResult
    {
        public long Contato { get; set; }
        public string Cliente { get; set; }
        public List<SeparacaoItemModel> SeparacaoItem { get; set; }
        /// <summary>
        /// Returns an empty string when the list is null. When any item has a Motivo, it returns
        /// the return-to-seller text. Otherwise it returns the delivered-to-shipping text.
        /// </summary>
        public string TextoBotao
        {
            get
            {
                // An empty but non-null list skips the loop and returns "Entregue para Expedição".
                // A null entry inside the list throws a NullReferenceException when its Motivo is
                // read.
                if(SeparacaoItem != null)
                {
                    foreach (var x in SeparacaoItem)
                    {
                        // Stops at the first item with a Motivo. For Motivo values [null, 4,
                        // null], the loop returns at the second item. Motivo 0 counts as present,
                        // because only null is tested.
                        if (x.Motivo != null)
                        {
                            return 
                                "Devolver para o vendedor";
                        }
                    }
                    return 
                        "Entregue para Expedição";
                }
                return "";
            }
        }
        public DateTime DataAtendimento { get; set; }
        public string Vendedor { get; set; }
        /// <summary>
        /// These totals are double, while each item's Quantidade is decimal, so summing items into
        /// them needs an explicit conversion.
        /// </summary>
        public double QuantidadeItensRequisitados { get; set; }
        public double QuantidadeItensDevolvido { get; set; }
        public double QuantidadeItensConferido { get; set; }
        public double QuantidadeItensConferidoDev { get; set; }
        public string Observacao { get; set; }
        public string UsuarioSeparador { get; set; }
        public string MensagemRomaneio { get; set; }
        public string NomeSeparador { get; set; }
        public DateTime? DtaSeparacaoInicio { get; set; }
        public DateTime? DtaSeparacaoFim { get; set; }
        public DateTime? DtaExpedicaoInicio { get; set; }
        public DateTime? DtaExpedicaoFim { get; set; }
        public string NotaFiscal { get; set; }
    }

    public class SeparacaoItemModel
    {
        public string NomeUsuario { get; set; }
        public string ItemEstoquePub { get; set; }
        public int ItemEstoque { get; set; }
        public string Descricao { get; set; }
        public decimal Quantidade { get; set; }
        public long Romaneio { get; set; }
        public char Tipo { get; set; }
        public string Conferente { get; set; }
        public string DesMotivo { get; set; }
        /// <summary>
        /// Whether this is null is the only thing TextoBotao checks.
        /// </summary>
        public int? Motivo { get; set; }
        public int NroLancamento { get; set; }
    }

    /// <summary>
    /// Both members are nullable, so "not assigned" and "not yet delivered" can be told apart from
    /// real values.
    /// </summary>
    public class UsuarioExpedicao
    {
        public int? UsuarioSeparacao { get; set; }
        public DateTime? DtaEntregaExpedicao { get; set; }
    }
}
