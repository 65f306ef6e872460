/*
 * Keeps accessory kit headers in VEI_KIT_ACESSORIO. It offers a filtered list, a single-row read,
 * a create that draws the next kit number, a description update, a total of the kit's accessory
 * values read from the item table, and a delete. The delete first asks VeiKitAcessorioItemModulo
 * whether the kit still has items and refuses if it does, so items must be removed before their
 * kit. A nested class builds a single-choice kit picker for the given company.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Veiculos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculos.Modulos;

namespace MelveLin.Veiculos.Modulos
{
    public class VeiKitAcessorioModulo : BaseModulo
    {
        private FuncoesGerais funcoes = new FuncoesGerais();
        /// <summary>
        /// Chains to the IMelveLinDbContext constructor with null, and BaseModulo receives that
        /// null.
        /// </summary>
        public VeiKitAcessorioModulo() : this(null)
        {
        }

        public VeiKitAcessorioModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Builds the filter one piece at a time and binds the model itself as parameters, so the
        /// parameter names must match its properties.
        /// </summary>
        public List<VeiKitAcessorioModel> ObterListaVeiKitAcessorio(VeiKitAcessorioConsultaRequest model, IDbTransaction transaction = null)
        {
            // Mutates the caller's model. For example, "roda" becomes "%roda%", and null becomes
            // "%%", so DesKit is never null afterwards and the LIKE clause is always added.
            model.DesKit = "%" + model.DesKit + "%";

            string query = $@"SELECT 
						EMPRESA Empresa,
						KIT Kit,
						DES_KIT DesKit
					FROM VEI_KIT_ACESSORIO
                        WHERE EMPRESA = :Empresa";

            // When Kit is set, KitMaximo decides between a range and an exact match. For example,
            // Kit 5 with KitMaximo 9 gives "KIT between 5 AND 9", and Kit 5 alone gives "KIT = 5".
            if (model.Kit != null)
            {
                if (model.KitMaximo != null)
                {
                    query += " AND KIT between :Kit AND :KitMaximo";
                }
                else
                {
                    query += " AND KIT = :Kit ";
                }
            }
            
            if (model.DesKit != null)
            {
                query += " AND DES_KIT like :DesKit";
            }

            query += " order by KIT ";

            return DbContext.ObterLista<VeiKitAcessorioModel>(query, model, transaction);
        }


        public VeiKitAcessorioModel ObterRegistroVeiKitAcessorio(VeiKitAcessorioBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string query = $@"SELECT 
						EMPRESA Empresa,
						KIT Kit,
						DES_KIT DesKit
					FROM VEI_KIT_ACESSORIO 
					WHERE 
						EMPRESA = :Empresa
					AND KIT = :Kit";

            return DbContext.Obter<VeiKitAcessorioModel>(query, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Ignores any Kit already on the model and replaces it with the number from
        /// BuscaProximoNumero, which is written back into the caller's object. The new kit number
        /// is returned as a string, not as a status message.
        /// </summary>
        public string CriaRegistroVeiKitAcessorio(VeiKitAcessorioModel registro, IDbTransaction transaction = null)
        {
			var query = @"INSERT INTO VEI_KIT_ACESSORIO (
                    EMPRESA,
                    KIT,
                    DES_KIT)
                VALUES (
                    :Empresa,
                    :Kit,
                    :DesKit)";

            // The numbering call is not given the transaction, so it runs apart from the insert
            // that follows.
            int KitPadrao = funcoes.BuscaProximoNumero(registro.Empresa, 1, "VEI_KIT_ACESSORIO", "KIT", 1, "", 0);
            registro.Kit = KitPadrao;
            try
            {
                DbContext.Execute(query, registro, transaction, true, false);
                return registro.Kit.ToString();
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Erro ao inserir kit de acessório" + ex.ToString(), "");
            }
        }

        /// <summary>
        /// Changes only DES_KIT, and the row is located by company and kit. Returns a status
        /// message, and database errors are rethrown with the original text appended.
        /// </summary>
        public string AlteraRegistroVeiKitAcessorio(VeiKitAcessorioModel KitAcessorio, IDbTransaction transaction = null)
        {
			var query = @"UPDATE VEI_KIT_ACESSORIO SET
						DES_KIT = :DesKit
					WHERE
						EMPRESA = :Empresa
					AND KIT = :Kit";

			try
			{
				if (DbContext.Execute(query, KitAcessorio, transaction, true, false) > 0)
				{
					return "Registro atualizado com sucesso";
				}
				else
				{
					return "Nenhum registro foi atualizado";
				}
			}
			catch (Exception ex)
			{
				throw new BeltaroException("Erro ao atualizar registro na tabela 'VEI_KIT_ACESSORIO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "");
			}
        }

        /// <summary>
        /// Sums VAL_ACESSORIO across the kit's items through the same join the item module uses.
        /// QUANTIDADE is not part of the sum, so each item counts once.
        /// </summary>
        public float ObterValorTotalAcessorios(VeiKitAcessorioBaseModel model)
        {
            var query = @" select SUM(AC.VAL_ACESSORIO) VALOR_TOTAL
                            from VEI_KIT_ACESSORIO_ITEM KA 
                        inner join VEI_ACESSORIO AC on (AC.EMPRESA = KA.EMPRESA and AC.ACESSORIO = KA.ACESSORIO) 
                            where KA.EMPRESA = :Empresa
                            and KA.KIT = :Kit ";

            return DbContext.ObterScalar<float>(query, model);
        }

        /// <summary>
        /// Refuses with error 2261 while the kit still has items. Otherwise it deletes the header
        /// and returns a count message.
        /// </summary>
        public string ExcluiRegistroVeiKitAcessorio(int Empresa, int Kit, IDbTransaction transaction = null)
        {
            // The existence check uses a new item module and does not take this call's
            // transaction.
            if (new VeiKitAcessorioItemModulo().ExisteRegistro(Empresa, Kit))
            {
                throw new BeltaroException("[Erro 2261] Para excluir o kit é necessário excluir primeiro os itens vinculados ao kit. ");
            }

            var query = @"DELETE FROM VEI_KIT_ACESSORIO WHERE EMPRESA = :Empresa
					AND KIT = :Kit";

            try
            {
                int linhasAfetadas = DbContext.Execute(query, new VeiKitAcessorioModel() { Empresa = Empresa, Kit = Kit }, transaction, true, false);

                if (linhasAfetadas > 0)
                {
                    return linhasAfetadas.ToString() + " registro(s) excluído(s) com sucesso";
                }
                else
                {
                    return "Nenhum registro foi excluído.";
                }
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'VEI_KIT_ACESSORIO'." + ex.ToString());
            }
        }

        /// <summary>
        /// Picker for kits of one company. It is single choice, records are separated by "," and
        /// fields by ".", and Kit is the numeric key.
        /// </summary>
        public class SelRegistroVeiKitAcessorio : BaseModulo
        {
            public int Empresa;
            public string Selecionados;
            /// <summary>
            /// The filter is an instance of this same class. Its Empresa scopes the query, and its
            /// Selecionados is passed through as the preselection.
            /// </summary>
            public SelRegistro SelRegistroKitDeAcessorios(VeiKitAcessorioModulo.SelRegistroVeiKitAcessorio pFiltro)
            {
                SelRegistro selReg = new SelRegistro()
                {
                    fChaveTipoString = false,
                    fCampoChave = "Kit",
                    fSeparadorCampo = ".",
                    fSeparadorRegistro = ",",
                    Colunas = new string[] { "Kit", "Descrição" },
                    fCommandText = "",
                    fIndice = 0,
                    fMultiplaEscolha = false,
                    fSelecionados = pFiltro.Selecionados

                };

                // Replaces the empty command text set in the initializer. Empresa is an int, so
                // interpolating it only inserts digits.
                selReg.fCommandText = $@"SELECT KIT as Kit, 
                                        DES_KIT as DescricaoKit
                                           FROM VEI_KIT_ACESSORIO
                                           WHERE EMPRESA = {pFiltro.Empresa}
                                           ORDER BY KIT";

                selReg.execute();

                return selReg;
            }
        }
    }
}
