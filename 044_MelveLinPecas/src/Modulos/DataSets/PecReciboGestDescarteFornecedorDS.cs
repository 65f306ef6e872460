using System;
using System.Data;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Oficina.Modulo;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Data set of the PecReciboGestDescarteFornecedor report (RelatorioPecReciboGestDescarteFornecedorModulo): tables DadosReciboFornecedor, InfoAdicional, each with the columns of the model (or the
    /// values) it is filled from.
    /// </summary>
    public class PecReciboGestDescarteFornecedorDS : DataSet
    {
        public TabelaRelatorio<PecReciboGestDescarteFornecedorModel> DadosReciboFornecedor { get; }
        public DataTable InfoAdicional { get; }

        public PecReciboGestDescarteFornecedorDS()
        {
            DataSetName = "PecReciboGestDescarteFornecedorDS";
            DadosReciboFornecedor = new TabelaRelatorio<PecReciboGestDescarteFornecedorModel>("DadosReciboFornecedor");
            Tables.Add(DadosReciboFornecedor);
            InfoAdicional = new DataTable("InfoAdicional");
            InfoAdicional.Columns.Add("informacoesAdicionais", typeof(string));
            InfoAdicional.Columns.Add("enderecoRevenda", typeof(string));
            Tables.Add(InfoAdicional);
        }
    }
}
