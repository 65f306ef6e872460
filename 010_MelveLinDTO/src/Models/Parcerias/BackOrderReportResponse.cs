using System.Collections.Generic;
using System;

namespace MelveLin.DTO.Models.Parcerias
{
    /// <summary>
    /// Classe que representa o retorno para a API do Back Order Report(BOR).
    /// </summary>
    public class BackOrderReportResponse
    {
        /// <summary>
        /// Creates the nested objects up front, so reading a fresh instance never hits a null
        /// DataArea or Header.
        /// </summary>
        public BackOrderReportResponse()
        {
            DataArea = new BORRDataArea();
            Header = new BORRHeader();
        }
        public BORRDataArea DataArea { get; set; }
        public BORRHeader Header { get; set; }
    }

    /// <summary>
    /// Área de dados da resposta do BOR.
    /// </summary>
    public class BORRDataArea
    {
        /// <summary>
        /// Internal backing fields. Code in the same assembly that reads these directly skips the
        /// empty-string normalisation done in the getters.
        /// </summary>
        internal string _attribute5;
        internal string _attribute4;
        /// <summary>
        /// Pricing starts set, so code can add to Pricing.PriceList without a null check on a fresh
        /// instance.
        /// </summary>
        public BORRDataArea()
        {
            this.Pricing = new BORRPricing();
        }
        /// <summary>
        /// Número de registros na api.
        /// </summary>
        public string TotalRecordCount { get; set; }
        /// <summary>
        /// Código da concessionária.
        /// </summary>
        public string DealerCode { get; set; }
        /// <summary>
        /// Código da distribuidora da concessionária.
        /// </summary>
        public string DistributorCode { get; set; }
        /// <summary>
        /// Data do sistema da API.
        /// </summary>
        public string Attribute5
        {
            // Reading the property turns a null into string.Empty and stores it back. The getter
            // never returns null.
            get
            {
                if (string.IsNullOrEmpty(_attribute5))
                {
                    _attribute5 = string.Empty;
                }
                return _attribute5;
            }
            // null is accepted here. The normalisation happens only when the value is read.
            set
            {
                this._attribute5 = value;
            }
        }
        /// <summary>
        /// Hora do sistema da API.
        /// </summary>
        public string Attribute4
        {
            // Same rule as Attribute5: null is read as string.Empty and written back to the field.
            get
            {
                if (string.IsNullOrEmpty(_attribute4))
                {
                    _attribute4 = string.Empty;
                }
                return _attribute4;
            }
            set
            {
                this._attribute4 = value;
            }
        }
        /// <summary>
        /// Lista de preços com os itens.
        /// </summary>
        public BORRPricing Pricing { get; set; }
    }

    /// <summary>
    /// Cabeçalho da resposta do BOR.
    /// </summary>
    public class BORRHeader
    {
        /// <summary>
        /// Status da resposta.
        /// </summary>
        public string Status { get; set; }
        /// <summary>
        /// Descrição do status da resposta.
        /// </summary>
        public string ReturnCodeDescription { get; set; }
    }

    /// <summary>
    /// Dados do item em back order.
    /// </summary>
    public class BORRPriceList
    {
        /// <summary>
        /// NPedido.
        /// </summary>
        public string PONumber { get; set; }
        /// <summary>
        /// Descrição do item.
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Número da peça.
        /// </summary>
        public string PartNumber { get; set; }
        /// <summary>
        /// Data de criação.
        /// </summary>
        public DateTime SubmitDate { get; set; }
        /// <summary>
        /// Data de envio.
        /// </summary>
        public string ShippedDate { get; set; }
        /// <summary>
        /// Quantidade de back order.
        /// </summary>
        public string BackorderQty { get; set; }
        /// <summary>
        /// Quantidade enviada.
        /// </summary>
        public string ShippedQty { get; set; }
        /// <summary>
        /// Quantidade pedida.
        /// </summary>
        public string RequestedQty { get; set; }
        /// <summary>
        /// Valor unitário.
        /// </summary>
        public double UnitPrice { get; set; }
        /// <summary>
        /// Número do item.
        /// </summary>
        public string ItemNumber { get; set; }
        /// <summary>
        /// Valor do pedido.
        /// </summary>
        public double LineTotal { get; set; }
        /// <summary>
        /// ID do pedido.
        /// </summary>
        public string ERPOrderId { get; set; }
        /// <summary>
        /// Linha do pedido no qual pertence o item.
        /// </summary>
        public string LineNo { get; set; }
    }

    /// <summary>
    /// Lista de preços.
    /// </summary>
    public class BORRPricing
    {
        /// <summary>
        /// Starts with an empty list, so an answer with no items gives a count of 0 rather than
        /// null.
        /// </summary>
        public BORRPricing()
        {
            PriceList = new List<BORRPriceList>();
        }
        public List<BORRPriceList> PriceList { get; set; }
    }
}
