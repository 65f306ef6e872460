/*
 * Carries one analytic vehicle row with seller, customer, dates, invoice numbers, classification
 * text, and sale, cost and rentabilidade figures in bruta, historic and present forms. It holds no
 * logic, so each percentage field is not tied by code to its matching valor field, and changing
 * one leaves the other as it was set.
 */
using System;

namespace MelveLin.DTO.Models.Gerencial.Veiculos
{
    public class VeiculosVendedorAnaliticoModel
    {
        public string desFamilia { get; set; }
        public string desModelo { get; set; }
        public string chassi { get; set; }
        public string veiculo { get; set; }
        public string nomeVendedor { get; set; }
        public string nomeCliente { get; set; }
        public string cliente_cpf_cnpj { get; set; }
        public string cidade { get; set; }
        /// <summary>
        /// Both dates are non-nullable, so a row with no sale date cannot hold null here; if unset,
        /// the value reads as DateTime.MinValue.
        /// </summary>
        public DateTime dtaEntrada { get; set; }
        public DateTime dtaVenda { get; set; }
        public string tipoTransacao { get; set; }
        /// <summary>
        /// The invoice numbers are ints, while proposta, negociacao and vendedor are strings here,
        /// unlike the int vendedor in VeiculosVendedorModel.
        /// </summary>
        public int numeroNotaNfSaida { get; set; }
        public int numeroNotaNfEntrada { get; set; }
        public string departamento { get; set; }
        public string novoUsado { get; set; }
        public string situacao { get; set; }
        public double valorVenda { get; set; }
        public double valorVendaPres { get; set; }
        public double valorCustoContabil { get; set; }
        public double valorCustoHist { get; set; }
        public double valorCustoPres { get; set; }
        public double perRentabilidadeBruta { get; set; }
        public double perRentabilidadeHist { get; set; }
        public double perRentabilidadePres { get; set; }
        public double valorRentBruta { get; set; }
        public double valorRentHist { get; set; }
        public double valorRentPres { get; set; }
        public string tipoMov { get; set; }
        public string proposta { get; set; }
        public string negociacao { get; set; }
        public string vendedor { get; set; }
        public string _ordemLinha { get; set; }
        public int empresa { get; set; }
        public int revenda { get; set; }
        public string tipoVenda { get; set; }
    }
}
