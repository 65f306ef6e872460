/*
 * Manages a client's history entries in FAT_CLIENTE_HISTORICO, where each entry is identified by
 * client, registration date, type and sequence. Reads use that four-part key, and insert, update
 * and delete run through the inherited DbContext with an optional transaction. Each successful
 * write is passed to FuncoesGerais for a change log; update and delete fetch the existing row
 * first so the log has its contents. Insert fills a zero sequence from the client's current
 * maximum. The module also stores or returns a JPEG photo per entry, builds a per-entry folder
 * under the configured documents directory, and supplies combo and permission data for the screen.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using Microsoft.AspNetCore.Http;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace MelveLin.Faturamento.Modulo
{
    public class FatClienteHistoricoModulo : BaseModulo
    {
        public FatClienteHistoricoModulo() : this(null)
        {

        }

        public FatClienteHistoricoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {

        }

        /// <summary>
        /// Fixed list of institution options; Codigo is the one-letter value stored and Descricao
        /// the label shown, e.g. "B" for Banco.
        /// </summary>
        public List<TipoGenericoModel> ComboInstituicao()
        {
            return new List<TipoGenericoModel>
            {
                new TipoGenericoModel(){ Codigo = "S", Descricao = "SERASA" },
                new TipoGenericoModel(){ Codigo = "B" , Descricao = "Banco"},
                new TipoGenericoModel(){ Codigo = "F" , Descricao = "Fornecedor"},
                new TipoGenericoModel(){ Codigo = "P" , Descricao = "Próprio"},
            };
        }

        /// <summary>
        /// Only Funcao773 is set, from the permission check of function 773 for the given user.
        /// </summary>
        public InputVisiveisHistoricoModel InputVisiveisHistorico(int usuario)
        {
            return new InputVisiveisHistoricoModel
            {
                Funcao773 = new FuncoesGerais().PermissaoFuncao(usuario, 773)
            };
        }

        public List<FatClienteHistoricoNomeModel> ObterListaFatClienteHistorico(int cliente, IDbTransaction transaction = null)
        {
            // GER_USUARIO is LEFT joined twice, once for the creating user and once for the last
            // editor, so an entry whose user ids match no user still appears with null names.
            // There is no ORDER BY, so rows come back in no stated order.
            var sql = @"SELECT 
						    FCH.CLIENTE Cliente,
						    FCH.DTA_REGISTRO DtaRegistro,
						    FCH.TIPO Tipo,
						    FCH.OBSERVACAO Observacao,
						    FCH.FOTO_HISTORICO FotoHistorico,
						    FCH.SEQUENCIA Sequencia,
						    FCH.USUARIO Usuario,
						    FCH.USUARIO_ULT_ALTEROU UsuarioUltAlterou,
					        USU.NOME AS Nome,
                            USUU.NOME AS NomeUsuarioUltAlterou
                      FROM FAT_CLIENTE_HISTORICO FCH
                           LEFT OUTER JOIN GER_USUARIO USU ON USU.USUARIO = FCH.USUARIO
                           LEFT OUTER JOIN GER_USUARIO USUU ON USUU.USUARIO = FCH.USUARIO_ULT_ALTEROU
                     WHERE FCH.CLIENTE = :cliente ";
            return DbContext.ObterLista<FatClienteHistoricoNomeModel>(sql, new { cliente }, transaction);
        }

        public FatClienteHistoricoModel ObterRegistroFatClienteHistorico(FatClienteHistoricoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // All four key columns must match; RetornaFoto treats a null result as a missing
            // record.
            var sql = @"SELECT 
						CLIENTE Cliente,
						DTA_REGISTRO DtaRegistro,
						TIPO Tipo,
						OBSERVACAO Observacao,
						FOTO_HISTORICO FotoHistorico,
						SEQUENCIA Sequencia,
						USUARIO Usuario,
						USUARIO_ULT_ALTEROU UsuarioUltAlterou
					FROM FAT_CLIENTE_HISTORICO 
					WHERE 
						CLIENTE = :Cliente
					AND DTA_REGISTRO = :DtaRegistro
					AND TIPO = :Tipo
					AND SEQUENCIA = :Sequencia";

            return DbContext.Obter<FatClienteHistoricoModel>(sql, identificadorRegistro, transaction);
        }

        public string CriaRegistroFatClienteHistorico(FatClienteHistoricoModel registro, IDbTransaction transaction = null)
        {
            // A zero sequence is replaced by the client's next number before the insert, and the
            // value written back into registro is also the one used in the log key; nonzero values
            // are inserted as given.
            if (registro.Sequencia == 0)
            {
                registro.Sequencia = BuscaBrirazoSequencia(registro.Cliente);
            }

            var sql = @"INSERT INTO FAT_CLIENTE_HISTORICO (
					CLIENTE,
					DTA_REGISTRO,
					TIPO,
					OBSERVACAO,
					FOTO_HISTORICO,
					SEQUENCIA,
					USUARIO,
					USUARIO_ULT_ALTEROU)
					VALUES (
					:Cliente,
					:DtaRegistro,
					:Tipo,
					:Observacao,
					:FotoHistorico,
					:Sequencia,
					:Usuario,
					:UsuarioUltAlterou)";

            // Zero rows inserted raises BeltaroException instead of returning. On success the log
            // receives action "I", the key text cliente-date-type-sequence, and registro as both
            // old and new image.
            if (DbContext.Execute(sql, registro, transaction) > 0)
            {
                //Log de Alteração
                new FuncoesGerais().GravaLogAlteracao(1, 1, "I", "FAT_CLIENTE_HISTORICO", $"{registro.Cliente}-{registro.DtaRegistro}-{registro.Tipo}-{registro.Sequencia}", registro, registro);
                return "Registro gravado com sucesso";
            }
            else
            {
                throw new BeltaroException("Nenhum registro foi gravado");
            }
        }

        public string AlteraRegistroFatClienteHistorico(FatClienteHistoricoModel registro, FatClienteHistoricoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // Read before the update and outside the passed transaction, so the log can record the
            // previous values and the previous key.
            var registroAntigo = ObterRegistroFatClienteHistorico(identificadorRegistro);

            // The SET clause may change the key columns too. The WHERE clause finds the row by the
            // Original* parameters, which is why the update model is built from both the new
            // record and the identifier.
            var sql = @"UPDATE FAT_CLIENTE_HISTORICO SET 
						CLIENTE = :Cliente,
						DTA_REGISTRO = :DtaRegistro,
						TIPO = :Tipo,
						OBSERVACAO = :Observacao,
						FOTO_HISTORICO = :FotoHistorico,
						SEQUENCIA = :Sequencia,
						USUARIO = :Usuario,
						USUARIO_ULT_ALTEROU = :UsuarioUltAlterou
					WHERE
						CLIENTE = :OriginalCliente
					AND DTA_REGISTRO = :OriginalDtaRegistro
					AND TIPO = :OriginalTipo
					AND SEQUENCIA = :OriginalSequencia";

            try
            {
                if (DbContext.Execute(sql, new FatClienteHistoricoUpdateModel(registro, identificadorRegistro), transaction) > 0)
                {
                    //Log de Alteração
                    new FuncoesGerais().GravaLogAlteracao(1, 1, "A", "FAT_CLIENTE_HISTORICO", $"{registroAntigo.Cliente}-{registroAntigo.DtaRegistro}-{registroAntigo.Tipo}-{registroAntigo.Sequencia}", registroAntigo, registro);
                    return "Registro atualizado com sucesso";
                }
                else
                {
                    throw new BeltaroException("Nenhum registro foi atualizado");
                }
            }
            catch (Exception erro)
            {
                // Every exception from the try is rewrapped here, including the no-rows
                // BeltaroException above, with the table name, the inner exception text and a
                // stack trace.
                throw new BeltaroException(erro, "Erro ao atualizar registro na tabela 'FAT_CLIENTE_HISTORICO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + erro.ToString(), erro.Message, new StackTrace(true));
            }
        }

        public string ExcluiRegistroFatClienteHistorico(int cliente, DateTime dtaRegistro, char tipo, int sequencia, IDbTransaction transaction = null)
        {
            // Fetched before deletion so the log has the removed row's contents; it is passed as
            // both the old and the new image.
            var registro = ObterRegistroFatClienteHistorico(new FatClienteHistoricoBaseModel { Cliente = cliente, DtaRegistro = dtaRegistro, Tipo = tipo, Sequencia = sequencia });

            var sql = @"DELETE FROM FAT_CLIENTE_HISTORICO WHERE CLIENTE = :Cliente
					AND DTA_REGISTRO = :DtaRegistro
					AND TIPO = :Tipo
					AND SEQUENCIA = :Sequencia";
            try
            {
                // Only the four key fields are set on the parameter object, since the DELETE reads
                // nothing else.
                var resultado = DbContext.Execute(sql, new FatClienteHistoricoModel()
                {
                    Cliente = cliente,
                    DtaRegistro = dtaRegistro,
                    Tipo = tipo,
                    Sequencia = sequencia
                }, transaction);

                if (resultado > 0)
                {
                    //Log de Alteração
                    new FuncoesGerais().GravaLogAlteracao(1, 1, "E", "FAT_CLIENTE_HISTORICO", $"{cliente}-{dtaRegistro}-{tipo}-{sequencia}", registro, registro);
                    // The affected count goes into the message, e.g. "1 registro(s) excluído(s)
                    // com sucesso".
                    return resultado + " registro(s) excluído(s) com sucesso";
                }
                else
                {
                    throw new BeltaroException("Nenhum registro foi excluído.");
                }
            }
            catch (Exception erro)
            {
                throw new BeltaroException(erro, "Erro ao excluir registro na tabela 'FAT_CLIENTE_HISTORICO'." + erro.ToString(), erro.Message, new StackTrace(true));
            }
        }

        /// <summary>
        /// Computes the next sequence as MAX(SEQUENCIA)+1 over all of the client's history rows,
        /// whatever their date or type. With rows up to 4 it returns 5. With no rows MAX is null,
        /// GetValueOrDefault gives 0 and the result is 1. The query runs without a transaction.
        /// </summary>
        public int BuscaBrirazoSequencia(int cliente)
        {
            var sql = @"SELECT MAX(SEQUENCIA) SEQUENCIA FROM FAT_CLIENTE_HISTORICO 
                                                        WHERE CLIENTE = :cliente ";
            var sequencia = DbContext.ObterScalar<int?>(sql, new { cliente });

            return sequencia.GetValueOrDefault() + 1;
        }

        public string AbrirPastaDocVinculados(AbrirPastaDocVinculadosRequest request)
        {
            // DirPastaHistCli comes from the parameters for the request's empresa and revenda. A
            // null result or an empty directory stops with an error before any path is built.
            var parametros = new FatParametroModulo().GetFatParametro(request.Empresa, request.Revenda);

            // Verifica se o Dir. está preenchido na tela de Parâmetros Gerais: Faturamento
            if (parametros == null || string.IsNullOrEmpty(parametros.DirPastaHistCli))
            {
                throw new BeltaroException(String.Format("Diretório da {0} na aba 'Documentos Vinculados' não informado nos Parâmetros do Faturamento.", "Pasta de documentos do Histórico do Cliente"));
            }

            // Verifica se o rótulo existe na rede.
            if (!Directory.Exists(parametros.DirPastaHistCli))
            {
                throw new BeltaroException(String.Format("Diretório [{0}] não existe.", parametros.DirPastaHistCli));
            }

            var diretorioBase = parametros.DirPastaHistCli + "\\";
            // The folder name joins empresa and revenda with no separator, then adds client, the
            // date as ddMMyyyy, type and sequence joined by hyphens. E.g. empresa 1, revenda 2,
            // client 350, type S and sequence 4 give base\12-350-<eight digits>-S-4.
            var diretorio = diretorioBase +
                            request.Empresa.ToString() +
                            request.Revenda.ToString() +
                            "-" +
                            request.InfoTela.Cliente.ToString() +
                            "-" +
                            request.InfoTela.DtaRegistro.ToString("ddMMyyyy") +
                            "-" + request.InfoTela.Tipo.ToString() +
                            "-" + request.InfoTela.Sequencia.ToString();

            var fullDirPath = Path.GetFullPath(diretorio);

            // The folder is created only when the normalized path still lies under the normalized
            // base and does not exist yet. Creation failures are swallowed, and the unnormalized
            // path string is returned in every case.
            if (fullDirPath.StartsWith(Path.GetFullPath(diretorioBase), StringComparison.Ordinal) && !Directory.Exists(fullDirPath))
            {
                try
                {
                    Directory.CreateDirectory(fullDirPath);
                }
                catch { }
            }

            return diretorio;
        }

        public byte[] RetornaFoto(int cliente, DateTime dtaRegistro, char tipo, int sequencia)
        {
            // A null record and a null photo are reported as separate errors, so callers get bytes
            // only when both exist.
            var registro = ObterRegistroFatClienteHistorico(new FatClienteHistoricoBaseModel { Cliente = cliente, DtaRegistro = dtaRegistro, Tipo = tipo, Sequencia = sequencia });

            if (registro == null)
            {
                throw new BeltaroException("Registro não encontrado");
            }

            if (registro.FotoHistorico == null)
            {
                throw new BeltaroException("Esse registro não possui foto");
            }

            return registro.FotoHistorico;
        }

        public void UpdateFotoHistorico(int cliente, DateTime dtaRegistro, char tipo, int sequencia, IFormFile foto)
        {
            // Stays null when no file or an empty file is sent, and the UPDATE then writes null,
            // clearing any stored photo.
            byte[]? arrayImagem = null;
            if (foto != null && foto.Length > 0)
            {
                var tipoArquivo = (foto.ContentType).ToUpper();
                // The check reads only the declared ContentType, uppercased, and accepts any value
                // containing JPEG or JPG. Anything else throws before the database is touched.
                if (tipoArquivo.Contains("JPEG") || tipoArquivo.Contains("JPG"))
                {
                    MemoryStream memoryStream = new MemoryStream();
                    foto.CopyTo(memoryStream);
                    arrayImagem = memoryStream.ToArray();
                }
                else
                {
                    throw new BeltaroException("A foto precisar estar no formato JPEG, ou JPG.");
                }
            }

            var update = $@"UPDATE FAT_CLIENTE_HISTORICO SET FOTO_HISTORICO = :foto WHERE CLIENTE = :cliente
					AND DTA_REGISTRO = :dtaRegistro
					AND TIPO = :tipo
					AND SEQUENCIA = :sequencia ";

            // Runs without a transaction and the affected-row count is not checked, so a key with
            // no matching row completes without error.
            DbContext.Execute(update, new { cliente, dtaRegistro, tipo, sequencia, foto = arrayImagem });
        }
    }
}
