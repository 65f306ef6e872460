/*
 * Reads settings keyed by company and dealer. One method fetches UTILIZA_SPEEDER from
 * CIT_PARAMETRO through the FuncoesGerais parameter helper and returns it as text. The other reads
 * CADASTRAR_CLIENTE from PEU_PARAMETRO and turns it into a boolean.
 */
using MelveLin.DTO.Models.Fabrica.Citroen;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Data;

namespace MelveLin.Fabrica.Citroen.Modulo
{
    public class CitParametroModulo : BaseModulo
    {
        public CitParametroModulo() : this(null) { }
        public CitParametroModulo(IMelveLinDbContext dbContext) : base(dbContext) { }
        /// <summary>
        /// Indica se o CITROEN conecta no SPEEDER
        /// </summary>
        public string CitrUtilizaSpeeder(int Empresa, int Revenda)
        {
            FuncoesGerais posicao = new FuncoesGerais();
            DataSet idSpeederCitr = new DataSet();

            // The filter is built by concatenating the integers, so Empresa 1 and Revenda 2 give
            // the condition " EMPRESA = 1 and REVENDA = 2".
            idSpeederCitr = posicao.BuscaParametros(new string[] { "UTILIZA_SPEEDER" }, "CIT_PARAMETRO"
                                   , new string[] { " EMPRESA = " + Empresa + " and REVENDA = " + Revenda });

            // Only the first row is read; with no matching row the caller gets null instead of a
            // flag.
            if (idSpeederCitr.Tables[0].Rows.Count > 0)
            {
                return idSpeederCitr.Tables[0].Rows[0]["UTILIZA_SPEEDER"].ToString();
            }
            else
            {
                return null;
            }
        }

        public bool CadastrarCliente(int Empresa, int Revenda)
        {
            string sql = @"SELECT CADASTRAR_CLIENTE
                                FROM PEU_PARAMETRO
                                WHERE EMPRESA = :Empresa
                                  AND REVENDA = :Revenda";

            // True only when the column holds 'S'; a missing row, a null value or any other
            // character gives false.
            return DbContext.ExecuteScalar<char?>(sql, new { Empresa, Revenda }) == 'S';
        }
    }
}
