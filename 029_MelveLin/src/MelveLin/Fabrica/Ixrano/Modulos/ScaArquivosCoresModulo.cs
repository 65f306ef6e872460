/*
 * Reads and writes rows of SCA_ARQUIVOS_CORES, mapping each column to a ScaArquivosCoresModel
 * property by alias or by parameter name. Reads return models. The insert and update turn the
 * affected row count into a Portuguese status message instead of throwing when nothing changed, so
 * callers must check the text. Every method accepts an optional transaction so it can run inside
 * the caller's unit of work.
 */
using System.Collections.Generic;
using System.Data;
using MelveLin.Infra.Modulos;

using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    public class ScaArquivosCoresModulo : BaseModulo
    {
        /// <summary>
        /// Returns every row in the table with no filter or ordering, so row order is whatever the
        /// database gives.
        /// </summary>
        public List<ScaArquivosCoresModel> ListarArquivos(IDbTransaction transaction = null)
        {
            var query = @"SELECT
                                ARQUIVO Arquivo,
                                NOME_ARQUIVO NomeArquivo,
                                DESCRICAO_ARQUIVO DescricaoArquivo,
                                INDICADOR_ENTRADA_SAIDA IndicadorEntradaSaida,
                                ATIVO Ativo,
                                DTA_CADASTRO DtaCadastro,
                                CADASTRADO_POR CadastradoPor,
                                DTA_INATIVACAO DtaInativacao,
                                INATIVADO_POR InativadoPor
                            FROM SCA_ARQUIVOS_CORES
                            ";
            return DbContext.ObterLista<ScaArquivosCoresModel>(query, new { }, transaction);
        }

        /// <summary>
        /// Looks up a single row by its ARQUIVO key. The method argument is bound under the name
        /// Identificador to match the placeholder.
        /// </summary>
        public ScaArquivosCoresModel ConsultarArquivo(int arquivo, IDbTransaction transaction = null)
        {
            var query = @"SELECT
                                ARQUIVO Arquivo,
                                NOME_ARQUIVO NomeArquivo,
                                DESCRICAO_ARQUIVO DescricaoArquivo,
                                INDICADOR_ENTRADA_SAIDA IndicadorEntradaSaida,
                                ATIVO Ativo,
                                DTA_CADASTRO DtaCadastro,
                                CADASTRADO_POR CadastradoPor,
                                DTA_INATIVACAO DtaInativacao,
                                INATIVADO_POR InativadoPor
                            FROM SCA_ARQUIVOS_CORES
                            WHERE ARQUIVO = :Identificador
                            ";
            return DbContext.Obter<ScaArquivosCoresModel>(query, new { Identificador = arquivo }, transaction);
        }

        /// <summary>
        /// The caller supplies the ARQUIVO key along with every other column, since the insert
        /// lists all nine and binds each one from the model property of the same name.
        /// </summary>
        public string InserirNoBanco(ScaArquivosCoresModel arquivo, IDbTransaction transaction = null)
        {
            var query = @"INSERT INTO SCA_ARQUIVOS_CORES (
                                ARQUIVO,
                                NOME_ARQUIVO,
                                DESCRICAO_ARQUIVO,
                                INDICADOR_ENTRADA_SAIDA,
                                ATIVO,
                                DTA_CADASTRO,
                                CADASTRADO_POR,
                                DTA_INATIVACAO,
                                INATIVADO_POR
                            ) VALUES (
                                :Arquivo,
                                :NomeArquivo,
                                :DescricaoArquivo,
                                :IndicadorEntradaSaida,
                                :Ativo,
                                :DtaCadastro,
                                :CadastradoPor,
                                :DtaInativacao,
                                :InativadoPor
                            )
                        ";
            // Any positive affected row count means success, and zero gives the not-recorded
            // message.
            var ok = DbContext.Execute(query, arquivo, transaction) > 0;
            if (ok)
            {
                return "Registro gravado com sucesso";
            }
            return "Nenhum registro foi gravado";
        }

        /// <summary>
        /// Rewrites the editable columns of the row whose ARQUIVO matches the model. DTA_CADASTRO
        /// and CADASTRADO_POR are left untouched, so the original registration data survives an
        /// update.
        /// </summary>
        public string AtualizarNoBanco(ScaArquivosCoresModel arquivo, IDbTransaction transaction = null)
        {
            var query = @"UPDATE SCA_ARQUIVOS_CORES
                            SET
                                NOME_ARQUIVO = :NomeArquivo,
                                DESCRICAO_ARQUIVO = :DescricaoArquivo,
                                INDICADOR_ENTRADA_SAIDA = :IndicadorEntradaSaida,
                                ATIVO = :Ativo,
                                DTA_INATIVACAO = :DtaInativacao,
                                INATIVADO_POR = :InativadoPor
                            WHERE
                                ARQUIVO = :Arquivo
                        ";
            // An ARQUIVO with no existing row updates nothing and returns the not-updated message
            // rather than inserting a row.
            var ok = DbContext.Execute(query, arquivo, transaction) > 0;
            if (ok)
            {
                return "Registro atualizado com sucesso";
            }
            return "Nenhum registro foi atualizado";
        }

    }
}
