/*
 * Works with warranty-claim rows in SCA_RECLAMACAO_GARANTIA and looks up company and dealer codes
 * in SCA_PARAMETRO, all through the inherited DbContext. The list read and the insert both use
 * ScaSegmentoEfiModel, whose properties match the column aliases and the insert placeholders.
 * Before inserting, the insert fills the record's id from FuncoesGerais.BuscaProximoNumero, so
 * callers pass a model without an id. ObterEmpresaRevenda maps a NUMERO_DN value to its EMPRESA
 * and REVENDA pair.
 */
using Dapper;
using MelveLin.DTO.Models.Fabrica.Scania.Cores;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using Microsoft.Extensions.Configuration;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection.Metadata.Ecma335;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
	public class ScaArquivoEnvgavModulo : BaseModulo
    {
        #region Construtor
        public ScaArquivoEnvgavModulo() : this(null)
        {

        }

        /// <summary>
        /// Helper that the insert uses to obtain the next ID_RECLAMACAO_GARANTIA value.
        /// </summary>
        private FuncoesGerais funcoesGerais = new FuncoesGerais();

        public ScaArquivoEnvgavModulo(MelveLin.Infra.Interfaces.IMelveLinDbContext dbContext) : base(dbContext)
        {

        }
        #endregion

        #region Região de Métodos da aplicação

        #region Obtém lista de registros da tabela SCA_RECLAMACAO_GARANTIA
        /// <summary>
        /// Método para listar registros da tabela SCA_RECLAMACAO_GARANTIA
        /// </summary>
        /// <returns></returns>
        public List<ScaSegmentoEfiModel> ObterListaScaSegmentoEfi(IDbTransaction transaction = null)
        {
            // There is no WHERE clause, so every claim row is returned. ID_RECLAMACAO_GARANTIA is
            // not selected, so the listed models carry no id.
            var sql = $@"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						COD_CONC_MATRIZ CodConcMatriz,
						RECLAMACAO_MATRIZ ReclamacaoMatriz,
						ANO_MATRIZ AnoMatriz,
                        COD_CONC_FILIAL CodConcFilial,
						RECLAMACAO_FILIAL ReclamacaoFilial,
						ANO_FILIAL AnoFilial,
						ORDEM_SERVICO OrdemServico,
						CHASSI Chassi,
						MOTOR Motor
					FROM SCA_RECLAMACAO_GARANTIA";

            return DbContext.ObterLista<ScaSegmentoEfiModel>(sql, new
            {
            }, transaction);
        }
        #endregion

        #region Cria registro na tabela SCA_RECLAMACAO_GARANTIA
        /// <summary>
        /// Método para inserir registro na tabela SCA_RECLAMACAO_GARANTIA
        /// </summary>
        /// <returns></returns>
        public string CriaRegistroScaSegmentoEnvgav(ScaSegmentoEfiModel registro, IDbTransaction transaction = null)
        {
            var sql = $@"INSERT INTO sca_reclamacao_garantia (
							ID_RECLAMACAO_GARANTIA,
							EMPRESA,
							REVENDA,
							COD_CONC_MATRIZ,
							RECLAMACAO_MATRIZ,
							ANO_MATRIZ,
                            COD_CONC_FILIAL,
							RECLAMACAO_FILIAL,
							ANO_FILIAL,
							ORDEM_SERVICO,
							CHASSI,
							MOTOR)
						VALUES (
							:IdReclamacaoGarantia,
							:Empresa,
							:Revenda,
							:CodConcMatriz,
							:ReclamacaoMatriz,
							:AnoMatriz,
							:CodConcFilial,
							:ReclamacaoFilial,
							:AnoFilial,
                            :OrdemServico,
                            :Chassi,
							:Motor)";

            // The id is written onto the caller's object before the insert, so after the call
            // registro holds the id that was stored. The helper's result is cast to long before
            // assignment.
            registro.IdReclamacaoGarantia = (long)funcoesGerais.BuscaProximoNumero("SCA_RECLAMACAO_GARANTIA", "ID_RECLAMACAO_GARANTIA", 1, "", 0);

            // A database error here is not caught and reaches the caller as thrown.
            var retorno = DbContext.Execute(sql, registro, transaction);

            if (retorno > 0)
            {
                return $"Registro gravado com sucesso";
            }
            else
            {
                return $"Nenhum registro foi gravado";
            }
        }
        #endregion

        public ScaArquivoEnvgavEmpresaRevendaResult ObterEmpresaRevenda(string NumeroDN)
        {
            // The columns are not aliased, so the result type is filled by the EMPRESA and REVENDA
            // column names.
            var sql = $@"select EMPRESA, REVENDA
						  from SCA_PARAMETRO 
						 where NUMERO_DN = :NumeroDN ";

            // No transaction argument is passed, so this read is not tied to any transaction the
            // caller holds.
            return DbContext.Obter<ScaArquivoEnvgavEmpresaRevendaResult>(sql, new
            {
                NumeroDN
            });
        }

        #endregion







    }
}
