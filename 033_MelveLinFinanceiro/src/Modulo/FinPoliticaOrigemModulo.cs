/*
 * Links a commercialization policy to the origins it applies to, stored as rows of
 * FIN_POLITICA_ORIGEM. GetFinPoliticaOrigem returns those links as a DataTable, looking up each
 * origin's description through FinOrigemModulo. UpdateFinPoliticaOrigem replaces the whole set
 * from a comma-separated selection. The class also serves as the filter object: an instance
 * carries Empresa, Revenda and the inherited Selecionados string into the update.
 */
using System.Data;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Financeiro.Modulo
{
    public class FinPoliticaOrigemModulo: BuscaSelRegistro
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        /// <summary>
        /// The parameters shadow the Empresa and Revenda properties, so this read uses only the
        /// arguments.
        /// </summary>
        public DataTable GetFinPoliticaOrigem(int Empresa, int Revenda, int PoliticaComercializacao)
        {
            var SQL = GetSelectString() + $" where EMPRESA = {Empresa} and REVENDA = {Revenda} and POLITICA_COMERCIALIZACAO = {PoliticaComercializacao} ORDER BY ORIGEM";

            var conexaoPadrao = Conexao.GetInstance();
            var politicasOrigem = conexaoPadrao.ObterLista<FinPoliticaOrigemModel>(SQL, false);

            var modOrigem = new FinOrigemModulo();

            var dt = new DataTable();
            dt.Columns.Add("Empresa");
            dt.Columns.Add("Revenda");
            dt.Columns.Add("PoliticaComercializacao");
            dt.Columns.Add("Origem");
            dt.Columns.Add("DesOrigem");

            foreach (var item in politicasOrigem)
            {
                // Makes one GetDesOrigem call per row, using that row's own Empresa and Revenda.
                dt.Rows.Add(item.Empresa, item.Revenda, item.PoliticaComercializacao, item.Origem, modOrigem.GetDesOrigem(item.Origem, item.Empresa, item.Revenda));
            }

            return dt;
        }

        private static string GetSelectString()
        {
            return @"select 
                        EMPRESA as Empresa,
                        REVENDA as Revenda,
                        POLITICA_COMERCIALIZACAO as PoliticaComercializacao,
                        ORIGEM as Origem
                     from FIN_POLITICA_ORIGEM ";
        }

        public void UpdateFinPoliticaOrigem(FinPoliticaOrigemModulo pFiltro, int PoliticaComercializacao)
        {
            // All existing links are removed first, so the selection becomes the complete new set.
            // A null Selecionados leaves the policy with no origins.
            string SQL = $@"delete 
                                     from FIN_POLITICA_ORIGEM 
                                     where EMPRESA = {pFiltro.Empresa} and 
                                           REVENDA = {pFiltro.Revenda} and 
                                           POLITICA_COMERCIALIZACAO = {PoliticaComercializacao}";

            var conexaoPadrao = Conexao.GetInstance();
            conexaoPadrao.ManipulasiData(SQL);
            
            if (pFiltro.Selecionados != null) {
                var lista = pFiltro.Selecionados.Split(',');
                foreach (var item in lista)
                {
                    // Entries that do not parse are skipped: "4,x,9" inserts origins 4 and 9, and
                    // an empty string inserts nothing.
                    if (!int.TryParse(item, out var origem))
                        continue;

                    SQL = $"insert into FIN_POLITICA_ORIGEM(EMPRESA,REVENDA,POLITICA_COMERCIALIZACAO,ORIGEM) values ({pFiltro.Empresa},{pFiltro.Revenda},{PoliticaComercializacao},{origem})";

                    conexaoPadrao.ManipulasiData(SQL);                    
                }
            }

        }
    }
}
