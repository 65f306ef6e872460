/*
 * One promotion on a stock item. It holds the validity dates, the departments text, the
 * promotional price, availability, an invoice-and-series string, and a nullable entry or exit
 * date.
 */
using System;

namespace MelveLin.DTO.Models.VEP
{
    public class PromocoesClienteModel
    {
        public int Promocao { get; set; }

        public string ItemEstoquePub { get; set; }

        public string DesItemEstoque { get; set; }

        public DateTime DataInicio { get; set; }

        public DateTime DataFim { get; set; }

        public string DepartamentosPromocaoValida { get; set; }

        public double PrecoPromocao { get; set; }

        public double Disponivel { get; set; }

        public string NotaFiscalESerie { get; set; }

        public DateTime? DataEntradaSaida { get; set; }
    }
}
