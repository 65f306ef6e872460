/*
 * Reads and writes rows of the VWB_RECALL table, where a row is identified by seven key columns:
 * EMPRESA, CAMPANHA, SEQUENCIA_INICIAL, SEQUENCIA_FINAL, MODELO, ANO and PLANTA. Every query goes
 * through the inherited DbContext, and the optional transaction is passed on to each of those
 * calls. Before an insert, and before an update that changes the key, ValidaRegistro looks the key
 * up through ObterRegistroVwbRecall and throws if a row already exists. A write that affects zero
 * rows throws a BeltaroException instead of returning a message. The class also builds a fixed
 * three-entry selection list for the campaign type field.
 */
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Fabrica.VW.Modulo
{
    public class VwbRecallModulo : BaseModulo
    {
        public VwbRecallModulo() : this(null)
        {
        }

        public VwbRecallModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Returns every row of one empresa. The anonymous object's property name empresa supplies
        /// the :empresa parameter, and the column aliases map each column onto the VwbRecallModel
        /// property of the same name.
        /// </summary>
        public List<VwbRecallModel> ObterListaVwbRecall(int empresa, IDbTransaction transaction = null)
        {
            var sql = $@"SELECT 
						EMPRESA Empresa,
						CAMPANHA Campanha,
						SEQUENCIA_INICIAL SequenciaInicial,
						SEQUENCIA_FINAL SequenciaFinal,
						MODELO Modelo,
						ANO Ano,
						PLANTA Planta,
						DES_RECALL DesRecall,
						TIPO_CAMPANHA TipoCampanha,
						OBSERVACAO Observacao
					FROM VWB_RECALL
						 WHERE EMPRESA = :empresa ";

            return DbContext.ObterLista<VwbRecallModel>(sql, new { empresa }, transaction);
        }

        /// <summary>
        /// Every one of the seven key columns must match, and the values come from the like-named
        /// properties of identificadorRegistro. ValidaRegistro takes a null result to mean the key
        /// is free.
        /// </summary>
        public VwbRecallModel ObterRegistroVwbRecall(VwbRecallBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var sql = $@"SELECT 
						EMPRESA Empresa,
						CAMPANHA Campanha,
						SEQUENCIA_INICIAL SequenciaInicial,
						SEQUENCIA_FINAL SequenciaFinal,
						MODELO Modelo,
						ANO Ano,
						PLANTA Planta,
						DES_RECALL DesRecall,
						TIPO_CAMPANHA TipoCampanha,
						OBSERVACAO Observacao
					FROM VWB_RECALL 
					WHERE 
						EMPRESA = :Empresa
					AND CAMPANHA = :Campanha
					AND SEQUENCIA_INICIAL = :SequenciaInicial
					AND SEQUENCIA_FINAL = :SequenciaFinal
					AND MODELO = :Modelo
					AND ANO = :Ano
					AND PLANTA = :Planta";
			
            return DbContext.Obter<VwbRecallModel>(sql, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Validation runs before the INSERT, so a duplicate key throws and nothing is written. On
        /// success the method returns a fixed message, not the row count.
        /// </summary>
        public string CriaRegistroVwbRecall(VwbRecallModel registro, IDbTransaction transaction = null)
        {
            ValidaRegistro(registro);

            var sql = $@"INSERT INTO VWB_RECALL (
					EMPRESA,
					CAMPANHA,
					SEQUENCIA_INICIAL,
					SEQUENCIA_FINAL,
					MODELO,
					ANO,
					PLANTA,
					DES_RECALL,
					TIPO_CAMPANHA,
					OBSERVACAO)
					VALUES (
					:Empresa,
					:Campanha,
					:SequenciaInicial,
					:SequenciaFinal,
					:Modelo,
					:Ano,
					:Planta,
					:DesRecall,
					:TipoCampanha,
					:Observacao)";

            var result = DbContext.Execute(sql, registro, transaction);
            if (result > 0)
            {
                return "Registro gravado com sucesso";
            } else
            {
                throw new BeltaroException("Nenhum registro foi gravado");
            }            
        }

        /// <summary>
        /// identificadorRegistro holds the key the row has now, and registro holds the full new
        /// values, which may include a new key. The SQL binds the new values to the plain parameter
        /// names and the old key to the Original* names, so VwbRecallUpdateModel must expose both
        /// sets.
        /// </summary>
        public string AlteraRegistroVwbRecall(VwbRecallModel registro, VwbRecallBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            //Se algum dos campos chave foi alterado, valida se o novo registro não ta duplicado
            if(registro.Empresa != identificadorRegistro.Empresa ||
               registro.Campanha != identificadorRegistro.Campanha ||
               registro.SequenciaInicial != identificadorRegistro.SequenciaInicial ||
               registro.SequenciaFinal != identificadorRegistro.SequenciaFinal ||
               registro.Modelo != identificadorRegistro.Modelo ||
               registro.Ano != identificadorRegistro.Ano ||
               registro.Planta != identificadorRegistro.Planta )
            {
                // This runs only when a key field changed. With an unchanged key, the lookup would
                // find the row being edited and reject it as a duplicate.
                ValidaRegistro(registro);
            }

            var sql = $@"UPDATE VWB_RECALL SET 
						EMPRESA = :Empresa,
						CAMPANHA = :Campanha,
						SEQUENCIA_INICIAL = :SequenciaInicial,
						SEQUENCIA_FINAL = :SequenciaFinal,
						MODELO = :Modelo,
						ANO = :Ano,
						PLANTA = :Planta,
						DES_RECALL = :DesRecall,
						TIPO_CAMPANHA = :TipoCampanha,
						OBSERVACAO = :Observacao
					WHERE
						EMPRESA = :OriginalEmpresa
					AND CAMPANHA = :OriginalCampanha
					AND SEQUENCIA_INICIAL = :OriginalSequenciaInicial
					AND SEQUENCIA_FINAL = :OriginalSequenciaFinal
					AND MODELO = :OriginalModelo
					AND ANO = :OriginalAno
					AND PLANTA = :OriginalPlanta";

            // This catch also catches the zero-rows exception thrown inside the try. That case
            // therefore reaches the caller rewrapped with the generic update message.
            try
            {
                var result = DbContext.Execute(sql, new VwbRecallUpdateModel(registro, identificadorRegistro), transaction);
                if (result > 0)
                {
                    return "Registro atualizado com sucesso";
                } else
                {
                    throw new BeltaroException("Nenhum registro foi atualizado");
                }                
            }
            catch(Exception e)
            {
                // The message appends e.ToString(), which includes the inner exception's type and
                // stack trace. e.Message is passed separately as the third argument.
                throw new BeltaroException(e, $"Erro ao atualizar registro na tabela 'VWB_RECALL'. Verifique se a tabela está em uso, ou se há alguma FK vinculada.{e.ToString()}", e.Message);
            }            
        }

        /// <summary>
        /// The delete matches on the full seven-column key taken from registro.
        /// </summary>
        public string ExcluiRegistroVwbRecall(VwbRecallBaseModel registro, IDbTransaction transaction = null)
        {
            var sql = $@"DELETE FROM VWB_RECALL WHERE EMPRESA = :Empresa
					AND CAMPANHA = :Campanha
					AND SEQUENCIA_INICIAL = :SequenciaInicial
					AND SEQUENCIA_FINAL = :SequenciaFinal
					AND MODELO = :Modelo
					AND ANO = :Ano
					AND PLANTA = :Planta";

            // As in the update, the "Nenhum registro foi excluído." exception is thrown inside the
            // try, so it is caught here and rewrapped.
            try
            {
                var result = DbContext.Execute(sql, registro, transaction);
                if (result > 0)
                {
                    // Reports the affected row count; for example, a result of 1 gives "1
                    // registro(s) excluído(s) com sucesso".
                    return $"{result.ToString()} registro(s) excluído(s) com sucesso";
                } else
                {
                    throw new BeltaroException("Nenhum registro foi excluído.");
                }
            }catch(Exception e)
            {
                throw new BeltaroException(e, $"Erro ao excluir registro na tabela 'VWB_RECALL'.{e.ToString()}", e.Message);
            }            
        }

        /// <summary>
        /// Copies only the seven key fields into a VwbRecallBaseModel and queries by them, so the
        /// non-key fields play no part in the duplicate check. The method is public, so callers can
        /// run it before attempting a create.
        /// </summary>
        public void ValidaRegistro(VwbRecallModel registro)
        {
            VwbRecallBaseModel identificadorRegistro = new VwbRecallBaseModel
            {
                Empresa = registro.Empresa,
                Campanha = registro.Campanha,
                SequenciaInicial = registro.SequenciaInicial,
                SequenciaFinal = registro.SequenciaFinal,
                Modelo = registro.Modelo,
                Ano = registro.Ano,
                Planta = registro.Planta,
            };

            //Verifica se já existe esse registro no sistema
            if (ObterRegistroVwbRecall(identificadorRegistro) != null)
            {
                throw new BeltaroException($"Já existe um registro com esses dados nessa empresa.");
            }
        }

        /// <summary>
        /// Describes a fixed pick list for the campaign type. It has two columns, "Código" and
        /// "Descrição", uses "." between fields and "," between records, and has multiple choice
        /// enabled.
        /// </summary>
        public SelRegistroListaFixa<SelRegistroListaFixaStringCodigoModel> SelRegistroTipoCampanha()
        {
            var dadosTipoCampanha = new SelRegistroListaFixa<SelRegistroListaFixaStringCodigoModel>()
            {
                fCaption = "Tipo Campanha",
                fChaveTipoString = false,
                fCampoChave = "Código",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                Colunas = new string[] { "Código", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = true,
            };

            var listaTipoCampanha = new List<SelRegistroListaFixaStringCodigoModel>
            {
                new SelRegistroListaFixaStringCodigoModel()
                {
                    // These three single-letter codes are the only entries the list offers.
                    codigo = "O",
                    descricao = "Oficina",
                },
                new SelRegistroListaFixaStringCodigoModel()
                {
                    codigo = "C",
                    descricao = "Chamada",
                },
                new SelRegistroListaFixaStringCodigoModel()
                {
                    codigo = "P",
                    descricao = "Pesquisa",
                },
            };

            // Passes the entries and the property names codigo and descricao, in the same order as
            // the Colunas array, to SelRegistroDadosMocados, along with the configured list object
            // itself.
            return dadosTipoCampanha.SelRegistroDadosMocados(listaTipoCampanha, new List<string> { "codigo", "descricao" }, dadosTipoCampanha);
        }
    }
}
