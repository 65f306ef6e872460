/*
 * Handles the accessories that belong to an accessory kit in the VEI_KIT_ACESSORIO_ITEM table: it
 * reads them with each accessory's description and value, builds a selection grid that has the
 * kit's current accessories pre-marked, and replaces a kit's item set from the "§"-separated codes
 * that come back from that grid. AlterarAcessoriosEmKit runs the bulk delete first and then one
 * insert per selected code, so a kit's items are always rewritten as a whole. The single-item
 * delete and ExisteRegistro serve callers elsewhere, including VeiKitAcessorioModulo, which
 * refuses to delete a kit while items exist.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Veiculos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Veiculos.Modulos
{
    public class VeiKitAcessorioItemModulo : BuscaSelRegistro
    {
        private VeiKitAcessorioModulo kitAcessorioModulo = new VeiKitAcessorioModulo();

        /// <summary>
        /// Returns one row per accessory in the kit, with description and value taken from
        /// VEI_ACESSORIO by an inner join on company and accessory code. An item with no matching
        /// accessory row is therefore left out. Results are ordered by accessory code.
        /// </summary>
        public List<VeiKitAcessorioItemResponse> ObterRegistroVeiKitAcessorioItem(int Empresa, int Kit, IDbTransaction transaction = null)
        {
            string query = @"select  KA.ACESSORIO Acessorio, 
                                VA.DES_ACESSORIO DescricaoAcessorio, 
                                VA.VAL_ACESSORIO ValorAcessorio
                                    from VEI_KIT_ACESSORIO_ITEM KA 
                                inner join VEI_ACESSORIO VA on (VA.EMPRESA = KA.EMPRESA and VA.ACESSORIO = KA.ACESSORIO) 
                                    where KA.EMPRESA = :Empresa
                                    and KA.KIT = :Kit 
                                order by KA.ACESSORIO";
            return DbContext.ObterLista<VeiKitAcessorioItemResponse>(query, new { Empresa = Empresa, Kit = Kit}, transaction);
        }

        /// <summary>
        /// Builds the accessory picker. Columns are separated by "&lt;|&gt;" and records by "§",
        /// and the "Acessório" column is the numeric key.
        /// </summary>
        public SelRegistro SelRegistroAcessorio(SelRegistroVeiKitAcessorioItemModel pFiltro, int Indice = 0, bool fMultiplaEscolha = true)
        {
            SelRegistro SelReg = new SelRegistro()
            {
                fSeparadorCampo = "<|>",
                fSeparadorRegistro = "§",
                Colunas = new string[] { "Acessório", "Descrição" },
                fIndice = 0,
                fChaveTipoString = false,
                fCampoChave = "Acessório",
                fMultiplaEscolha = fMultiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };

            // The command text is assigned only for index 0, so any other Indice runs the grid
            // with no query set here.
            if (Indice == 0)
            {
                SelReg.fCommandText = $"SELECT ACESSORIO, DES_ACESSORIO FROM VEI_ACESSORIO WHERE EMPRESA = {pFiltro.Empresa} ORDER BY ACESSORIO";
            }

            // Overwrites the fSelecionados value set in the initializer with the kit's stored
            // items, joined by the record separator. For example, accessories 3 and 7 give "3§7",
            // so the grid opens with what is already saved.
            var SelecionadosList = ObterRegistroVeiKitAcessorioItem(pFiltro.Empresa, pFiltro.Kit).Select(m => m.Acessorio).ToList();
            SelReg.fSelecionados = String.Join("§", SelecionadosList);

            SelReg.execute();
            return SelReg;
        }

        /// <summary>
        /// Replaces the kit's items with the selection. The delete runs before the empty check, and
        /// no transaction is passed, so an empty Selecionados leaves the kit with no items and then
        /// throws.
        /// </summary>
        public void AlterarAcessoriosEmKit(SelRegistroVeiKitAcessorioItemModel model)
        {
            ExcluiRegistrosVeiKitAcessorioItem(model.Empresa, model.Kit);

            if (String.IsNullOrEmpty(model.Selecionados))
            {
                throw new BeltaroException("Nenhuma informação selecionada!");
            }

            // Splits on the same "§" separator the picker uses. For example, "3§7" gives two
            // inserts.
            string[] selecionados = model.Selecionados.Split("§");
            foreach (var selecionado in selecionados)
            {
                // The accessory code travels in DesKit because the item insert binds :DesKit to
                // the ACESSORIO column.
                VeiKitAcessorioModel insertModel = new VeiKitAcessorioModel()
                {
                    Empresa = model.Empresa,
                    Kit = model.Kit,
                    DesKit = selecionado
                };

                CriaRegistroVeiKitAcessorioItem(insertModel);
            }
        }

        public bool ExisteRegistro(int Empresa, int Kit, IDbTransaction transaction = null)
        {
            return base.ExisteRegistro("VEI_KIT_ACESSORIO_ITEM", " EMPRESA = :Empresa and KIT = :Kit", new { Empresa = Empresa, Kit = Kit }, transaction);
        }

        /// <summary>
        /// Deletes one accessory from a kit. Returns a count message such as "1 registro(s)
        /// excluído(s) com sucesso", or the no-op message when nothing matched. Any database error
        /// is rethrown with the original exception text appended.
        /// </summary>
        public string ExcluiRegistroVeiKitAcessorioItem(int Empresa,int Kit, string Acessorio,IDbTransaction transaction = null)
        {
            var query = @"DELETE FROM VEI_KIT_ACESSORIO_ITEM WHERE EMPRESA = :Empresa
					AND KIT = :Kit
					AND ACESSORIO = :Acessorio";

			try
			{
                int linhasAfetadas = base.DbContext.Execute(query, new { Empresa = Empresa, Kit = Kit, Acessorio = Acessorio }, transaction: transaction, disableErrorHandling: true);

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
				throw new BeltaroException("Erro ao excluir registro na tabela 'VEI_KIT_ACESSORIO_ITEM'." + ex.ToString());
			}
        }

        /// <summary>
        /// Deletes every item of the kit. It is called by AlterarAcessoriosEmKit before it inserts
        /// again, and it returns a count message just like the single-item delete.
        /// </summary>
        public string ExcluiRegistrosVeiKitAcessorioItem(int Empresa, int Kit, IDbTransaction transaction = null)
        {
            var query = @"DELETE FROM VEI_KIT_ACESSORIO_ITEM WHERE EMPRESA = :Empresa
					AND KIT = :Kit";

            try
            {
                int linhasAfetadas = base.DbContext.Execute(query, new { Empresa = Empresa, Kit = Kit}, transaction: transaction, disableErrorHandling: true);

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
                throw new BeltaroException("Erro ao excluir registro na tabela 'VEI_KIT_ACESSORIO_ITEM'." + ex.ToString());
            }
        }

        /// <summary>
        /// Inserts one item with QUANTIDADE fixed at 1. Unlike the deletes, it has no try block, so
        /// database errors reach the caller unwrapped.
        /// </summary>
        public string CriaRegistroVeiKitAcessorioItem(VeiKitAcessorioModel registro, IDbTransaction transaction = null)
        {
			var query = @"INSERT INTO VEI_KIT_ACESSORIO_ITEM (
					EMPRESA,
					KIT,
					ACESSORIO,
					QUANTIDADE)
					VALUES (
					:Empresa,
					:Kit,
					:DesKit,
                     1)";

            if (base.DbContext.Execute(query, registro, transaction:transaction, disableErrorHandling : true) > 0)
            {

                return "Registro gravado com sucesso";
            }
            else
            {
                return "Nenhum registro foi gravado";
            }
        }
    }
}
