/*
 * Offers helpers for database work: one lists the current database's sequence names as a keyed
 * table, one builds the assignment list of an SQL UPDATE from a dynamic object, and one returns
 * the campaign number it receives.
 */
using MelveLin.Infra.Extensions;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Web;
using Azure.Identity;
using Azure.Security.KeyVault.Secrets;
using System.Diagnostics.CodeAnalysis;

namespace MelveLin.Geral
{
    public partial class FuncoesGerais : BaseModulo
    {

        public DataTable PovoaCdsSequences(string BancoDados, int VersaoSQLServer)
        {
            string Sql;
            if (BancoDados == "ORACLE") Sql = "select SEQUENCE_NAME from USER_SEQUENCES";
            else if (BancoDados == "SQLSERVER" && VersaoSQLServer >= 11) Sql = "select NAME SEQUENCE_NAME from SYS.SEQUENCES";
            else Sql = "select null SEQUENCE_NAME from GER_DBVERSAO where 1 = 0";

            DataSet cds = Conexao.GetInstance().GetData(Sql, null, false);

            // Keying on the name column lets callers use Rows.Find; duplicate names would make
            // this assignment throw.
            cds.Tables[0].PrimaryKey = new DataColumn[] { cds.Tables[0].Columns[0] };

            return cds.Tables[0];
        }

        // <summary>
        // Monta a string para ser usada na Instrução de UPDATE de uma instrução SQL
        // Ex.de Saída: ",CAMPOS.CODIGO = 1"
        // </summary>
        public string TrataObjetoDinamico(IDictionary<string, dynamic> jsonObject, CampoFormato[] referObject)
        {
            String retorno = "";
            String Separador = "";

            // Fields absent from jsonObject are skipped, so only keys present are assigned.
            foreach (var reference in referObject)
            {
                if (jsonObject.ContainsKey(reference.nome))
                {
                    string Valor = ConverteParaTipoSQL(jsonObject[reference.nome], reference.tipo);
                    retorno += Separador + reference.getCampo() + " = " + Valor;
                    // The separator stays empty until the first match, so no comma precedes the
                    // first pair.
                    Separador = ",";
                }
            }
            return retorno;
        }

        public int BuscaNroCampanha(int NroCampanha = 0)
        {
            return NroCampanha;
        }

    }
}
