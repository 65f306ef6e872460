/*
 * Keeps the DMS parts parameters of an EMPRESA and REVENDA as a JSON document in
 * PEC_PARAMETRO.PARAMETROS_PECAS_DMS, next to the counter-quote layout in OFI_PARAMETRO and a
 * multi-taxation flag. The public save method compares what is stored with what was sent and
 * writes the JSON only when it changed. It then copies two trigger fields to every dealer of the
 * same company, updates the layout when it differs, and returns a fresh read. Apart from the flag
 * lookup, none of these reads or writes takes a transaction argument.
 */
using System;
using System.Data;
using Dapper;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Geral;
using MelveLin.Pecas.Model;
using Newtonsoft.Json;

namespace MelveLin.Pecas.Modulos
{
    public class PecParametrosDMSModulo : BaseModulo, IPecParametrosDMSModulo
    {
        /// <summary>
        /// Calls the base class's parameterless constructor, passing no context.
        /// </summary>
        public PecParametrosDMSModulo()
        {
        }

        public PecParametrosDMSModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Busca os parâmetros de Pecas DMS para a Empresa e Revenda informada.
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <returns>PecParametrosDMSModel (Parâmetros pecas DMS)</returns>        
        public PecParametrosDMSModel ObterParametrosPecasDMS(int empresa, int revenda)
        {
            string strSql = @"SELECT PARAMETROS_PECAS_DMS
                                   FROM PEC_PARAMETRO 
                                  WHERE EMPRESA = :empresa
                                    AND REVENDA = :revenda";

            string _retorno = DbContext.ExecuteScalar<string>(strSql,
                parameters: new { empresa, revenda });

            PecParametrosDMSModel parametros;
            // A null or empty column yields a default model. Text that fails to deserialize also
            // falls back to a default, so malformed JSON never reaches the caller as an exception.
            if (!string.IsNullOrEmpty(_retorno))
            {
                try
                {
                    parametros = JsonConvert.DeserializeObject<PecParametrosDMSModel>(_retorno);
                }
                catch (Exception)
                {
                    parametros = new PecParametrosDMSModel();
                }
            }
            else
            {
                return new PecParametrosDMSModel();
            }

            return parametros;
        }

        public int ObterParametrosPecasOrcamentoDMS(int empresa, int revenda)
        {
            string strSql = @"SELECT MOD_LAY_ORC_BALCAO
                                   FROM OFI_PARAMETRO 
                                  WHERE EMPRESA = :empresa
                                    AND REVENDA = :revenda";

            int? _retorno = DbContext.ExecuteScalar<int>(strSql,
                parameters: new { empresa, revenda });

            int Retorno;
            // Any value of zero or below gives 0; a positive layout number is returned as read.
            if (_retorno > 0)
            {
                try
                {
                    Retorno = (int)_retorno;
                }
                catch (Exception)
                {
                    Retorno = 0;
                }
            }
            else
            {
                return 0;
            }

            return Retorno;
        }

        public bool UsaMaisDeUmaTributacao(int Empresa, int Revenda, IDbTransaction transaction = null)
        {
            // coalesce turns a null column into 'N', and only 'S' counts as true; every other
            // character gives false.
            string sql = @"SELECT coalesce(PECA_MAIS_DE_UMA_TRIBUTACAO, 'N')
                          FROM PEC_PARAMETRO
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda";

            return DbContext.ObterScalar<char>(sql, new { Empresa, Revenda }, transaction) == 'S';
        }

        /// <summary>
        /// Salva os parâmetros de Pecas DMS para a Empresa e Revenda informada.
        /// </summary>
        /// <param name="parametros">Parâmetros pecas DMS da Empresa e Revenda</param>
        /// <returns>PecParametrosDMSModel (Parâmetros pecas DMS)</returns>        
        public PecParametrosDMSModel AlterarParametrosPecasDMS(PecParametrosDMSModelRequest parametros)
        {
            PecParametrosDMSModel parametrosAtuais = ObterParametrosPecasDMS(parametros.Empresa, parametros.Revenda);
            // Compares stored and sent parameters as serialized JSON text. Any difference in that
            // text counts as a change and triggers the write and the spread to the other dealers.
            if (JsonConvert.SerializeObject(parametrosAtuais) != JsonConvert.SerializeObject(parametros.ParametrosPecasDms))
            {
                AlterarParametrosPecasDMS(parametros.Empresa, parametros.Revenda, JsonConvert.SerializeObject(parametros.ParametrosPecasDms));
                // Runs after the write above, so for this same dealer the re-read already holds
                // the new JSON and the two fields get the same values.
                AtualizarParametrosTriggerRevendas(parametros.Empresa, parametros.ParametrosPecasDms);
            }

            // The layout is checked apart from the JSON, so it is updated even when the parameters
            // themselves are unchanged.
            if (ObterParametrosPecasOrcamentoDMS(parametros.Empresa, parametros.Revenda) != parametros.ModeloLayoutOrcamento)
                AlterarOfiParametrosPecasDMS(parametros.Empresa, parametros.Revenda, parametros.ModeloLayoutOrcamento);


            // Re-reads from the database, so the result reflects what is stored, including the
            // defaults used when the JSON is empty or invalid.
            return ObterParametrosPecasDMS(parametros.Empresa, parametros.Revenda);
        }

        private void AlterarParametrosPecasDMS(int empresa, int revenda, string parametrosDMS)
        {
            string strSql = "UPDATE PEC_PARAMETRO SET PARAMETROS_PECAS_DMS = :parametrosDMS WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

            DbContext.Execute(strSql,
                parameters: new { empresa, revenda, parametrosDMS });
        }

        private void AlterarOfiParametrosPecasDMS(int empresa, int revenda, int ModeloLayoutOrcamento)
        {
            string strSql = "UPDATE OFI_PARAMETRO SET MOD_LAY_ORC_BALCAO = :ModeloLayoutOrcamento WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

            DbContext.Execute(strSql,
                parameters: new { empresa, revenda, ModeloLayoutOrcamento });
        }

        /// <summary>
        /// Lists every dealer of the company from GER_REVENDA and does a read-modify-write for each
        /// one. Only TriggerPecas and EmpresaDuplicarPecas are replaced; the dealer's other
        /// settings are kept. With dealers 1, 2 and 3, three separate reads and UPDATEs run. A
        /// dealer without a PEC_PARAMETRO row matches nothing in the UPDATE.
        /// </summary>
        private void AtualizarParametrosTriggerRevendas(int empresa, PecParametrosDMSModel model)
        {
            var strSql = "SELECT REVENDA FROM GER_REVENDA WHERE EMPRESA = :empresa ";
            var listRevendas = DbContext.ObterListaScalar<int>(strSql,
                parameters: new { empresa },
                useQuotedIdentifier: true);

            foreach (var revenda in listRevendas)
            {
                PecParametrosDMSModel parametrosAtuais = ObterParametrosPecasDMS(empresa, revenda);

                parametrosAtuais.TriggerPecas = model.TriggerPecas;
                parametrosAtuais.EmpresaDuplicarPecas = model.EmpresaDuplicarPecas;
                AlterarParametrosPecasDMS(empresa, revenda, JsonConvert.SerializeObject(parametrosAtuais));
            }
        }
    }
}
