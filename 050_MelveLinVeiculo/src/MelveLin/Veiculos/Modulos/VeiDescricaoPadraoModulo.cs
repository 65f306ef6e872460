/*
 * Reads and writes rows of VEI_DESCRICAO_PADRAO, keyed by EMPRESA and the string DESCRICAO_PADRAO,
 * through the DbContext inherited from BaseModulo. Create, update and delete each run one
 * statement and return a Portuguese result message. They call GravaLogAlteracao only when at least
 * one row was affected. Update and delete first read the current row via GetSelectString so its
 * prior state can be logged. The read methods return the same columns in different shapes: a
 * single model, a list that also fills Codigo, a list of VeiculoDto.DescricaoPadraoModel, and a
 * SelRegistro configured to pick entries by their DESCRICAO_PADRAO key.
 */
using MelveLin.DTO.Enums;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Veiculos;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Data;
using VeiculoDto = MelveLin.DTO.Models.Veiculo;

namespace MelveLin.Veiculos.Modulos
{
    /// <summary>
    /// Classe para manpular os dados da tabela VEI_DESCRICAO_PADRAO
    /// </summary>
    public class VeiDescricaoPadraoModulo : BaseModulo
    {

        /// <summary>
        /// Used only for change-log calls. Every call passes 1 as the second argument, and "I", "A"
        /// or "E" according to the create, update or delete method making it.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();
        public VeiDescricaoPadraoModulo() : this(null) { }

        public VeiDescricaoPadraoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary> Select da VeiDescricaoPadrao montado com campos com tipagem </summary>
        private string GetSelectString()
        {
            // Callers append their own WHERE clause after this text. The update and delete methods
            // use it to fetch the row before changing it.
            return @"SELECT 
						EMPRESA Empresa,
						DESCRICAO_PADRAO DescricaoPadrao,
						TEXTO_PADRAO TextoPadrao
					FROM VEI_DESCRICAO_PADRAO
                                            ";
        }
        /// <summary> Obtem um(a) VeiDescricaoPadrao específico(a)</summary>
        public VeiDescricaoPadraoModel ObterVeiDescricaoPadrao(int empresa, string descricaoPadrao)
        {
            // Both key parts bind from the anonymous object. Unlike the list method, no
            // transaction is passed to Obter here.
            string commandText = @"SELECT 
						EMPRESA Empresa,
						DESCRICAO_PADRAO DescricaoPadrao,
						TEXTO_PADRAO TextoPadrao
					FROM VEI_DESCRICAO_PADRAO
						 WHERE EMPRESA = :empresa
                           AND DESCRICAO_PADRAO = :descricaoPadrao ";
            object parametros = new
            {
                empresa,
                descricaoPadrao
            };
            return DbContext.Obter<VeiDescricaoPadraoModel>(commandText, parametros);
        }
        /// <summary> Obtem a Lista de VeiDescricaoPadrao</summary>
        public List<VeiDescricaoPadraoModel> ObterListaVeiDescricaoPadrao(int empresa, IDbTransaction transaction = null)
        {
            // DESCRICAO_PADRAO is selected twice, the second time aliased as Codigo. As a result,
            // each returned model carries the text key in both DescricaoPadrao and Codigo.
            string commandText = @"SELECT 
						EMPRESA Empresa,
						DESCRICAO_PADRAO DescricaoPadrao,
						TEXTO_PADRAO TextoPadrao,
                        DESCRICAO_PADRAO Codigo
					FROM VEI_DESCRICAO_PADRAO
						 WHERE EMPRESA = :empresa ";
            object parametros = new
            {
                empresa
            };
            var retorno = DbContext.ObterLista<VeiDescricaoPadraoModel>(commandText, parametros, transaction);
            return retorno;
        }

        /// <summary> Cria um(a) VeiDescricaoPadrao e retorna a mensagem do resultado</summary>
        public string CriaRegistroVeiDescricaoPadrao(VeiDescricaoPadraoModel registro, IDbTransaction transaction = null)
        {
            string commandText = @"INSERT INTO VEI_DESCRICAO_PADRAO (
					EMPRESA,
					DESCRICAO_PADRAO,
					TEXTO_PADRAO)
					VALUES (
					:Empresa,
					:DescricaoPadrao,
					:TextoPadrao)";
            var retorno = DbContext.Execute(commandText, registro, transaction);

            if (retorno > 0)
            {
                // The key text joins company and description with a hyphen, so Empresa 3 and
                // DescricaoPadrao "ABC" give "3-ABC". The new record is passed as both the old and
                // the new state.
                _funcoesGerais.GravaLogAlteracao(registro.Empresa, 1, "I", "VEI_DESCRICAO_PADRAO", $"{registro.Empresa}-{registro.DescricaoPadrao}", registro, registro, null);

                return "Registro gravado com sucesso";
            }

            return "Nenhum registro foi gravado";
        }

        /// <summary> Altera um(a) VeiDescricaoPadrao </summary>
        public string AlteraRegistroVeiDescricaoPadrao(VeiDescricaoPadraoModel registro, VeiDescricaoPadraoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // identificadorRegistro serves directly as the parameter object, so its Empresa and
            // DescricaoPadrao fill the key filter. This lookup passes no transaction.
            VeiDescricaoPadraoModel oldObject = DbContext.Obter<VeiDescricaoPadraoModel>((GetSelectString() + " where EMPRESA = :Empresa AND DESCRICAO_PADRAO = :DescricaoPadrao "), identificadorRegistro);
            string commandText = @"UPDATE VEI_DESCRICAO_PADRAO SET 
						EMPRESA = :Empresa,
						DESCRICAO_PADRAO = :DescricaoPadrao,
						TEXTO_PADRAO = :TextoPadrao
					WHERE
						EMPRESA = :OriginalEmpresa
					AND DESCRICAO_PADRAO = :OriginalDescricaoPadrao";
            try
            {
                // Because the SET list may rewrite both key columns, the row is found by
                // :OriginalEmpresa and :OriginalDescricaoPadrao. The update model combining the
                // new record and the original key must expose both.
                var retorno = DbContext.Execute(commandText, new VeiDescricaoPadraoUpdateModel(registro, identificadorRegistro), transaction);

                if (retorno > 0)
                {
                    _funcoesGerais.GravaLogAlteracao(registro.Empresa, 1, "A", "VEI_DESCRICAO_PADRAO", $"{registro.Empresa}-{registro.DescricaoPadrao}", oldObject, registro, null);
                    return "Registro atualizado com sucesso";
                }

                return "Nenhum registro foi atualizado";
            }
            catch (Exception e)
            {
                throw new BeltaroException("Erro ao atualizar registro na tabela 'VEI_DESCRICAO_PADRAO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "", null, 412, "", null);
            }
        }

        /// <summary> Exclui um(a) VeiDescricaoPadrao x tabelas FK </summary>
        public string ExcluiRegistroVeiDescricaoPadrao(int Empresa, string DescricaoPadrao, IDbTransaction transaction = null)
        {
            VeiDescricaoPadraoModel oldObject = DbContext.Obter<VeiDescricaoPadraoModel>((GetSelectString() + " where EMPRESA = :Empresa AND DESCRICAO_PADRAO = :DescricaoPadrao "), new { Empresa, DescricaoPadrao });
            string commandText = @"DELETE FROM VEI_DESCRICAO_PADRAO WHERE EMPRESA = :Empresa
					AND DESCRICAO_PADRAO = :DescricaoPadrao";
            try
            {
                var retorno = DbContext.Execute(commandText, new VeiDescricaoPadraoModel { Empresa = Empresa, DescricaoPadrao = DescricaoPadrao }, transaction);
                if (retorno > 0)
                {
                    // The deleted row's earlier content goes to the log as both the old and the
                    // new state. The message reports the affected count, for example "1
                    // registro(s) excluído(s) com sucesso".
                    _funcoesGerais.GravaLogAlteracao(Empresa, 1, "E", "VEI_DESCRICAO_PADRAO", $"{Empresa}-{DescricaoPadrao}", oldObject, oldObject, null);
                    return retorno.ToString() + " registro(s) excluído(s) com sucesso";
                }
            }
            catch (Exception e)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'VEI_DESCRICAO_PADRAO'." + e.ToString(), null, 412, "", null);
            }
            // Reached when nothing was deleted; no log entry is written in that case.
            return "Nenhum registro foi excluído.";
        }
        public SelRegistro SelRegistroVeiculoDescricaoPadrao(SelRegistroVeiculoDescricaoPadraoRequest pFiltro, bool multiplaEscolha = false)
        {
            // pFiltro.Empresa is interpolated straight into the SQL text, and no parameter object
            // is passed. The two selected columns line up, in order, with the Colunas entries
            // "Código" and "Descrição", sorted by DESCRICAO_PADRAO.
            string commandText = $@" SELECT DESCRICAO_PADRAO
	                            ,TEXTO_PADRAO
                            FROM VEI_DESCRICAO_PADRAO
                            WHERE EMPRESA = {pFiltro.Empresa}
                            ORDER BY DESCRICAO_PADRAO";

            // The "Código" column holds DESCRICAO_PADRAO, and fChaveTipoString is set to true.
            // Fields are separated by "." and records by ",". Entries already chosen come in
            // through pFiltro.Selecionados.
            SelRegistro _selRegistro = new SelRegistro()
            {
                fChaveTipoString = true,
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fMultiplaEscolha = multiplaEscolha,
                fCampoChave = "Código",
                fCampoDescricao = "Descrição",
                Colunas = new string[] { "Código", "Descrição" },
                fCommandText = commandText,
                fSelecionados = pFiltro.Selecionados
            };

            // The object is returned only after execute has been called on it with the settings
            // above.
            _selRegistro.execute();
            return _selRegistro;
        }
        /// <summary>
        /// Returns the same three columns as ObterListaVeiDescricaoPadrao, but into
        /// VeiculoDto.DescricaoPadraoModel, without the Codigo alias and without a transaction
        /// argument.
        /// </summary>
        public List<VeiculoDto.DescricaoPadraoModel> GetDescricaoPadrao(int empresa)
        {
            return DbContext.ObterLista<VeiculoDto.DescricaoPadraoModel>(@"
				SELECT EMPRESA Empresa, DESCRICAO_PADRAO DescricaoPadrao, TEXTO_PADRAO TextoPadrao
                FROM VEI_DESCRICAO_PADRAO
                WHERE EMPRESA = :empresa", new { empresa });

        }
    }
}
