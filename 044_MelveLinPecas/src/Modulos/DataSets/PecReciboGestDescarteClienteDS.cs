using System;
using System.Data;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Oficina.Modulo;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Data set of the PecReciboGestDescarteCliente report (RelatorioPecReciboGestDescarteClienteModulo): tables DadosReciboCliente, InfoAdicional, each with the columns of the model (or the
    /// values) it is filled from.
    /// </summary>
    public class PecReciboGestDescarteClienteDS : DataSet
    {
        public TabelaRelatorio<PecReciboGestDescarteClienteModel> DadosReciboCliente { get; }
        public DataTable InfoAdicional { get; }

        public PecReciboGestDescarteClienteDS()
        {
            DataSetName = "PecReciboGestDescarteClienteDS";
            DadosReciboCliente = new TabelaRelatorio<PecReciboGestDescarteClienteModel>("DadosReciboCliente");
            Tables.Add(DadosReciboCliente);
            InfoAdicional = new DataTable("InfoAdicional");
            InfoAdicional.Columns.Add("informacoesAdicionais", typeof(string));
            InfoAdicional.Columns.Add("enderecoRevenda", typeof(string));
            InfoAdicional.Columns.Add("informacoesVenda", typeof(string));
            Tables.Add(InfoAdicional);
        }
    }
}
