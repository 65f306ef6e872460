/*
 * Reads settings for one company and dealer pair from the PEU_PARAMETRO table, through either
 * FuncoesGerais or the injected DbContext.
 */
using System.ComponentModel.Design;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;
using System.Data;
using MelveLin.Geral;

namespace MelveLin.Fabrica.Tordavik.Modulo
{
    public class PeuParametroModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the other constructor with a null context.
        /// </summary>
        public PeuParametroModulo() : this(null)
        {

        }

        public PeuParametroModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {

        }

        public string PeugUtilizaSpeeder(int Empresa,int Revenda)
        {
            FuncoesGerais f = new FuncoesGerais();
            DataSet d = new DataSet();
            string[] campos = new string[] { "UTILIZA_SPEEDER" };
            string tabela = "PEU_PARAMETRO";
            // The integers are written straight into the filter text, so Empresa 1 and Revenda 2
            // give " EMPRESA = 1 and REVENDA = 2".
            string[] where = new string[]{$" EMPRESA = {Empresa} and REVENDA = {Revenda}" };

            d = f.BuscaParametros(campos,tabela,where);

            // Only the first row of the first table is read; with no matching row the method
            // returns null.
            if(d.Tables[0].Rows.Count>0)
            {
                return d.Tables[0].Rows[0]["UTILIZA_SPEEDER"].ToString();
            }
            return null;
        }

        public bool CadastrarCliente(int Empresa,int Revenda)
        {
            var sql = $@"SELECT CADASTRAR_CLIENTE
                                FROM PEU_PARAMETRO
                                WHERE EMPRESA = :Empresa
                                  AND REVENDA = :Revenda";

            var cadastrarCliente = DbContext.ExecuteScalar<char?>(sql, new
            {
                Empresa = Empresa,
                Revenda = Revenda,
            });

            // Only 'S' gives true, while a null result or any other character gives false.
            return cadastrarCliente == 'S';
        }
    }
}
