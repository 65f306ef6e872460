/*
 * Maintains stock-adjustment rows in VWB_AJUSTE_ESTOQUE, each identified by company, branch, stock
 * item, entry date and adjustment type. The read, insert, update and delete methods take an
 * optional transaction and pass it through to DbContext. AtualizaAutopartAjusteEstoque combines
 * them: it looks for today's row for the item's key. If none exists it inserts one marked 'S'; if
 * one exists it updates it, marking it 'A' and clearing the transmission fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Fabrica.VW.Modulos;
using LMG = MelveLin.Geral.Modulos.GerRevendaModulo;

namespace MelveLin.Fabrica.VW.Modulo
{
    public class VwbAjusteEstoqueModulo : BaseModulo
    {
        public VwbAjusteEstoqueModulo() : this(null) { }
        public VwbAjusteEstoqueModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Returns every adjustment for the company and branch, in no defined order.
        /// </summary>
        public List<VwbAjusteEstoqueModel> ObterListaVwbAjusteEstoque(int empresa, int revenda, IDbTransaction transaction = null)
        {
            string query = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						ITEM_ESTOQUE ItemEstoque,
						DTA_DIGITACAO DtaDigitacao,
						TIPO_AJUSTE TipoAjuste,
						QTD_PECA QtdPeca,
						DTA_TRANSMISSAO DtaTransmissao,
						NUM_TRANSMISSAO NumTransmissao,
						INCLUIDO Incluido
					FROM VWB_AJUSTE_ESTOQUE
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

            return DbContext.ObterLista<VwbAjusteEstoqueModel>(query, new { empresa, revenda }, transaction);
        }

        /// <summary>
        /// The identifier supplies the five key values by property name.
        /// AtualizaAutopartAjusteEstoque treats a null result as "no row yet".
        /// </summary>
        public VwbAjusteEstoqueModel ObterRegistroVwbAjusteEstoque(VwbAjusteEstoqueBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string query = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						ITEM_ESTOQUE ItemEstoque,
						DTA_DIGITACAO DtaDigitacao,
						TIPO_AJUSTE TipoAjuste,
						QTD_PECA QtdPeca,
						DTA_TRANSMISSAO DtaTransmissao,
						NUM_TRANSMISSAO NumTransmissao,
						INCLUIDO Incluido
					FROM VWB_AJUSTE_ESTOQUE 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND ITEM_ESTOQUE = :ItemEstoque
					AND DTA_DIGITACAO = :DtaDigitacao
					AND TIPO_AJUSTE = :TipoAjuste";

            return DbContext.Obter<VwbAjusteEstoqueModel>(query, identificadorRegistro, transaction);
        }

        /// <summary>
        /// The result is a message chosen from the affected-row count. Exceptions from Execute pass
        /// through, unlike in the update and delete methods.
        /// </summary>
        public string CriaRegistroVwbAjusteEstoque(VwbAjusteEstoqueModel registro, IDbTransaction transaction = null)
        {
            string query = @"INSERT INTO VWB_AJUSTE_ESTOQUE (
					EMPRESA,
					REVENDA,
					ITEM_ESTOQUE,
					DTA_DIGITACAO,
					TIPO_AJUSTE,
					QTD_PECA,
					DTA_TRANSMISSAO,
					NUM_TRANSMISSAO,
					INCLUIDO)
					VALUES (
					:Empresa,
					:Revenda,
					:ItemEstoque,
					:DtaDigitacao,
					:TipoAjuste,
					:QtdPeca,
					:DtaTransmissao,
					:NumTransmissao,
					:Incluido)";

            if (DbContext.Execute(query, registro, transaction) > 0)
                return "Registro gravado com sucesso";
            else
                return "Nenhum registro foi gravado";
        }

        /// <summary>
        /// The SET list can change the key columns themselves. The WHERE uses the Original* values,
        /// which VwbAjusteEstoqueUpdateModel supplies from identificadorRegistro, while the new
        /// values come from registro.
        /// </summary>
        public string AlteraRegistroVwbAjusteEstoque(VwbAjusteEstoqueModel registro, VwbAjusteEstoqueBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string query = @"UPDATE VWB_AJUSTE_ESTOQUE SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						ITEM_ESTOQUE = :ItemEstoque,
						DTA_DIGITACAO = :DtaDigitacao,
						TIPO_AJUSTE = :TipoAjuste,
						QTD_PECA = :QtdPeca,
						DTA_TRANSMISSAO = :DtaTransmissao,
						NUM_TRANSMISSAO = :NumTransmissao,
						INCLUIDO = :Incluido
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND ITEM_ESTOQUE = :OriginalItemEstoque
					AND DTA_DIGITACAO = :OriginalDtaDigitacao
					AND TIPO_AJUSTE = :OriginalTipoAjuste";

            try
            {
                if (DbContext.Execute(query, new VwbAjusteEstoqueUpdateModel(registro, identificadorRegistro), transaction) > 0)
                    return "Registro atualizado com sucesso";
                else
                    return "Nenhum registro foi atualizado";
            }
            catch (Exception e)
            {
                // Any failure is rethrown as BeltaroException with status 412, and the original
                // exception's text is appended to the message.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'VWB_AJUSTE_ESTOQUE'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "", null, 412);
            }
        }

        public string ExcluiRegistroVwbAjusteEstoque(int Empresa, int Revenda, int ItemEstoque, DateTime DtaDigitacao, char TipoAjuste, IDbTransaction transaction = null)
        {
            string query = @"DELETE FROM VWB_AJUSTE_ESTOQUE WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND ITEM_ESTOQUE = :ItemEstoque
					AND DTA_DIGITACAO = :DtaDigitacao
					AND TIPO_AJUSTE = :TipoAjuste";

            try
            {
                // The model is built only to bind the five key values as named parameters. Its
                // other properties are not referenced by the DELETE.
                int retorno = DbContext.Execute(query, new VwbAjusteEstoqueModel { Empresa = Empresa, Revenda = Revenda, ItemEstoque = ItemEstoque, DtaDigitacao = DtaDigitacao, TipoAjuste = TipoAjuste }, transaction);
                if (retorno > 0)
                    return retorno.ToString() + " registro(s) excluído(s) com sucesso";
                else
                    return "Nenhum registro foi excluído.";
            }
            catch (Exception e)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'VWB_AJUSTE_ESTOQUE'." + e.ToString(), null, 412);
            }
        }


        /// <summary>
        /// Records an adjustment only when the branch's brand is MELLETOR or MELTEBEX and the
        /// AUTOPART parameter is 'S'. A missing parameter counts as 'N'.
        /// </summary>
        public void AtualizaAutopartAjusteEstoque(VwbAjusteEstoqueModel item)
        {

            // Only the brand codes "VW" and "MELTEBEX" go on to the AUTOPART check. Any other
            // brand returns without touching the table.
            var marca = LMG.BuscaGerRevenda(item.Empresa, item.Revenda, "MARCA");
            if (marca == "VW" || marca == "MELTEBEX")
            {
                var parametroAutopart = new VwbParametroModulo().ObterCampo<char?>("AUTOPART", item.Empresa, item.Revenda);
                if (parametroAutopart.GetValueOrDefault('N') == 'S')
                {
                    // The lookup key uses the current date as the entry date, so it matches the
                    // record created for the item on the same day.
                    VwbAjusteEstoqueBaseModel identificadorRegistro = new VwbAjusteEstoqueBaseModel
                    {
                        Empresa = item.Empresa,
                        Revenda = item.Revenda,
                        ItemEstoque = item.ItemEstoque,
                        DtaDigitacao = System.DateTime.Today,
                        TipoAjuste = item.TipoAjuste
                    };
                    // The lookup and the later insert or update get no transaction, so they run
                    // outside any transaction the caller may hold.
                    var registroExiste = ObterRegistroVwbAjusteEstoque(identificadorRegistro);
                    if (registroExiste == null)
                    {
                        // A new row stores the item's quantity with Incluido 'S'. For example, the
                        // first call of the day for quantity 5 inserts 5.
                        VwbAjusteEstoqueModel registro = new VwbAjusteEstoqueModel
                        {
                            Empresa = item.Empresa,
                            Revenda = item.Revenda,
                            ItemEstoque = item.ItemEstoque,
                            DtaDigitacao = System.DateTime.Today,
                            TipoAjuste = item.TipoAjuste,
                            QtdPeca = item.QtdPeca,
                            Incluido = 'S'
                        };
                        CriaRegistroVwbAjusteEstoque(registro);
                    }
                    else
                    {
                        // The quantity replaces the stored one rather than being added to it. For
                        // example, a second call on the same day with quantity 3 leaves 3, marked
                        // 'A'. Nulling DtaTransmissao and NumTransmissao drops any earlier
                        // transmission data from the row.
                        VwbAjusteEstoqueModel registro = new VwbAjusteEstoqueModel
                        {
                            Empresa = identificadorRegistro.Empresa,
                            Revenda = identificadorRegistro.Revenda,
                            ItemEstoque = identificadorRegistro.ItemEstoque,
                            DtaDigitacao = identificadorRegistro.DtaDigitacao,
                            TipoAjuste = identificadorRegistro.TipoAjuste,
                            QtdPeca = item.QtdPeca,
                            Incluido = 'A',
                            DtaTransmissao = null,
                            NumTransmissao = null
                        };
                        // The identifier and the new key values are equal, so only quantity,
                        // Incluido and the transmission fields change. The returned message is
                        // discarded.
                        AlteraRegistroVwbAjusteEstoque(registro, identificadorRegistro);
                    }
                }
            }
        }
    }
}
