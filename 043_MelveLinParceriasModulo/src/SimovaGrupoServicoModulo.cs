/*
 * Maintains Simova service groups. A group is a SIM_GRUPO_SERVICO row whose GRUPO_SERVICO matches
 * an OFI_SERVICO code, and its member services live in SIM_GRUPO_SERVICO_ITEM with a percentage
 * and a time. AtualizaGrupoServico creates the group when absent, then inside one transaction
 * recalculates the items, syncs the services leaving the group, and replaces all item rows. After
 * committing, it syncs the group through SimovaComunicacaoModulo. RemoveGrupoServico clears the
 * items, syncs and deletes the group in one transaction. The query methods list groups with their
 * items, and services not yet used as a group or as an item, for the company in
 * ParametrizacaoSimova.
 */
using MelveLin.DTO.Models.Parcerias;
using MelveLin.Geral.Compartilhado;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using static MelveLin.Utils.Extensions.ArrayExtensions;

namespace MelveLin.Parcerias.Modulo
{
    public class SimovaGrupoServicoModulo : SimovaBaseModulo
    {
        public SimovaGrupoServicoModulo(int empresa, int revenda) : base(empresa, revenda) { }


        private void InsereGrupoServico(GrupoServicoSimovaModel grupoServico)
        {
            // The :Empresa and :GrupoServico placeholders are filled from the model passed to
            // Execute.
            string insereGrupoServico = @"    Insert into SIM_GRUPO_SERVICO (EMPRESA, GRUPO_SERVICO) Values (:Empresa, :GrupoServico)";
            Conexao.GetInstance().Execute(insereGrupoServico, grupoServico);
        }

        /// <summary>
        /// The group number is written into the statement, while the other columns come from each
        /// item. One insert runs per item, so an empty array inserts nothing.
        /// </summary>
        private void InsereItemGrupoServico(ServicoSimovaModel[] itens, int grupoServico)
        {
            string insereItemGrupoServico = $@"    Insert into SIM_GRUPO_SERVICO_ITEM (EMPRESA, SERVICO, GRUPO_SERVICO, PORCENTAGEM, UNIDADE_TEMPO) Values (:Empresa, :Servico, {grupoServico}, :Porcentagem, :Tempo)";

            foreach (ServicoSimovaModel item in itens)
            {
                Conexao.GetInstance().Execute(insereItemGrupoServico, item);
            }

        }

        /// <summary>
        /// First selects the group's current services that are missing from the new list, or all of
        /// them when itens is null, and syncs each one through SincronizaServico. It then deletes
        /// every item row of the group regardless of the list. Example: the group holds 10, 20 and
        /// 30 and the new list is 20 and 40. Services 10 and 30 are synced, all three rows are
        /// deleted, and the later insert writes 20 and 40.
        /// </summary>
        private void RemoveItemGrupoServico(ServicoSimovaModel[] itens, int grupoServico)
        {
            string selectServicoItemRemover = $@" Select SGSI.SERVICO
                                    From SIM_GRUPO_SERVICO_ITEM SGSI
                                    Where SGSI.EMPRESA = {((ParametroIntegracaoSimovaModel)ParametrizacaoSimova).Empresa} 
                                        and SGSI.GRUPO_SERVICO = {grupoServico}
                                        {(itens != null
                                            ? "and SGSI.SERVICO not in (" + string.Join(',', itens.SubArray<int>("Servico")) + ")"
                                            : "")}";
            List<int> servicosRemover = DbContext.ObterListaScalar<int>(selectServicoItemRemover);
            SimovaComunicacaoModulo comunicacao = new SimovaComunicacaoModulo(((ParametroIntegracaoSimovaModel)ParametrizacaoSimova).Empresa, ((ParametroIntegracaoSimovaModel)ParametrizacaoSimova).Revenda);
            foreach (int servico in servicosRemover)
            {
                comunicacao.SincronizaServico(servico, true, true);
            }


            string removeItemGrupoServico = $@"    Delete from SIM_GRUPO_SERVICO_ITEM Where EMPRESA = {((ParametroIntegracaoSimovaModel)ParametrizacaoSimova).Empresa} and GRUPO_SERVICO = {grupoServico}";
            // The delete has no placeholders, so an empty model is passed only as the parameter
            // object.
            Conexao.GetInstance().Execute(removeItemGrupoServico, new ServicoSimovaModel());
        }

        /// <summary>
        /// Group rows come from joining each group to the service with the same code and to its
        /// category, with Porcentagem fixed at '100'. Items are then fetched with one query per
        /// group and flattened into a single array in group order. Each item carries its
        /// GrupoServico, which links it back to its group.
        /// </summary>
        public GrupoServicoCdsSimovaModel ConsultaGrupoServico()
        {
            GrupoServicoCdsSimovaModel retorno = new GrupoServicoCdsSimovaModel();
            List<ServicoSimovaModel> servicoItens = new List<ServicoSimovaModel>();

            string selectGruposServico = $@" Select  SGS.EMPRESA Empresa,
                                            SGS.GRUPO_SERVICO GrupoServico,
                                            OS.MAODEOBRA MaoDeObra,
                                            OS.MODELO_SERVICO ModeloServico,
                                            OCS.DES_CATEGORIA DescricaoCategoriaServico,
                                            '100' Porcentagem,
                                            OS.UNIDADE_TEMPO Tempo,
                                            SGS.ID Id,
                                            SGS.INTEGROU_SIMOVA
                                    From SIM_GRUPO_SERVICO SGS
                                        Inner Join OFI_SERVICO OS On
                                        (SGS.EMPRESA = OS.EMPRESA and SGS.GRUPO_SERVICO = OS.SERVICO)
                                        Inner Join OFI_CATEGORIA_SERVICO OCS On
                                        (OS.EMPRESA = OCS.EMPRESA and OS.CATEGORIA_SERVICO = OCS.CATEGORIA_SERVICO)
                                    Where SGS.EMPRESA = {((ParametroIntegracaoSimovaModel)ParametrizacaoSimova).Empresa}
                                    Order by SGS.GRUPO_SERVICO ASC";

            List<GrupoServicoSimovaModel> grupoServicos = Conexao.GetInstance().ObterLista<GrupoServicoSimovaModel>(selectGruposServico);

            foreach (GrupoServicoSimovaModel grupoServico in grupoServicos)
            {
                servicoItens.AddRange(ConsultaServicoItemGrupoServico(grupoServico.GrupoServico));
            }

            retorno.GrupoServico = grupoServicos.ToArray();
            retorno.ServicoItem = servicoItens.ToArray();

            return retorno;
        }

        public RetornoRegistroSimovaBeltaroModel AtualizaGrupoServico(GrupoServicoSimovaModel grupoServico)
        {
            // Coalesce turns a stored null Id into 'E', so a null result means no group row exists
            // at all. A row with an empty Id is therefore not inserted twice.
            string selectId = $@"Select Coalesce(Id, 'E') From SIM_GRUPO_SERVICO Where EMPRESA = {grupoServico.Empresa} and GRUPO_SERVICO = {grupoServico.GrupoServico}";

            RetornoRegistroSimovaBeltaroModel retornoMelveLin = new RetornoRegistroSimovaBeltaroModel(true)
            {
                Id = Conexao.GetInstance().GetScalar<string>(selectId)
            };


            try
            {
                // The group insert runs before the transaction starts, so it stays in place even
                // if the item changes are rolled back.
                if (retornoMelveLin.Id == null)
                {
                    this.InsereGrupoServico(grupoServico);
                }

                Conexao.GetInstance().IniciaTransacao();
                try
                {
                    // The recalculation must come first, because the recalculated list is both
                    // what RemoveItemGrupoServico compares against and what gets inserted.
                    grupoServico.Item = CalculaTempoPorcentagem(grupoServico.Item, grupoServico.GrupoServico, null);
                    this.RemoveItemGrupoServico(grupoServico.Item, grupoServico.GrupoServico);
                    this.InsereItemGrupoServico(grupoServico.Item, grupoServico.GrupoServico);

                    Conexao.GetInstance().FazCommit();
                }
                catch (Exception)
                {
                    Conexao.GetInstance().FazRollback();
                    // Rethrowing sends the error to the outer catch, which reports it in the
                    // result instead of throwing to the caller.
                    throw;
                }

                // On success the result is whatever SincronizaGrupoServico returns, replacing the
                // one that held the Id read above.
                retornoMelveLin = new SimovaComunicacaoModulo(((ParametroIntegracaoSimovaModel)ParametrizacaoSimova).Empresa, ((ParametroIntegracaoSimovaModel)ParametrizacaoSimova).Revenda).SincronizaGrupoServico(grupoServico.GrupoServico);
            }
            catch (Exception ex)
            {
                // Failures from the insert, the item changes or the sync all end here. The result
                // keeps the Id read at the start.
                retornoMelveLin.Sucesso = false;
                retornoMelveLin.Mensagem = ex.Message;
            }

            return retornoMelveLin;
        }

        public RetornoSimovaBeltaroModel RemoveGrupoServico(int grupoServico)
        {
            try
            {
                Conexao.GetInstance().IniciaTransacao();

                // Passing null marks every item of the group for sync and deletes all of them.
                this.RemoveItemGrupoServico(null, grupoServico);

                // The group is synced before its row is deleted, and everything shares the
                // transaction committed below. Any exception rolls back and is returned as a
                // failed result with its message.
                new SimovaComunicacaoModulo(((ParametroIntegracaoSimovaModel)ParametrizacaoSimova).Empresa, ((ParametroIntegracaoSimovaModel)ParametrizacaoSimova).Revenda).SincronizaGrupoServico(grupoServico, false, true);

                string removeGrupoServico = $@"    Delete from SIM_GRUPO_SERVICO Where EMPRESA = {((ParametroIntegracaoSimovaModel)ParametrizacaoSimova).Empresa} and GRUPO_SERVICO = {grupoServico}";
                Conexao.GetInstance().Execute(removeGrupoServico, new GrupoServicoSimovaModel());

                Conexao.GetInstance().FazCommit();

                return new RetornoSimovaBeltaroModel(true);
            }
            catch (Exception ex)
            {
                Conexao.GetInstance().FazRollback();
                return new RetornoSimovaBeltaroModel(false, ex.Message);
            }
        }

        /// <summary>
        /// When disponivelParaGrupoServico is true, the result lists services not yet used as a
        /// group. When it is false, it lists services not yet an item of any group. The service's
        /// company and code are matched against the chosen table. Text filters are added as LIKE
        /// conditions, with single quotes doubled.
        /// </summary>
        public ServicoSimovaModel[] ObterServicosDisponiveis(bool disponivelParaGrupoServico, FiltroServicoDisponivelSimovaModel filtro)
        {
            string tabelaReferencia = disponivelParaGrupoServico ? "SIM_GRUPO_SERVICO" : "SIM_GRUPO_SERVICO_ITEM";
            string colunaReferencia = disponivelParaGrupoServico ? "GRUPO_SERVICO" : "SERVICO";
            string selectServicosDisponiveis = $@" Select  OS.EMPRESA Empresa,
                                            OS.Servico Servico,
                                            OS.MAODEOBRA MaoDeObra,
                                            OS.MODELO_SERVICO ModeloServico,
                                            OS.UNIDADE_TEMPO Tempo,
                                            OCS.DES_CATEGORIA DescricaoCategoriaServico
                                    From OFI_SERVICO OS
                                    Inner Join OFI_CATEGORIA_SERVICO OCS On
                                    (OS.EMPRESA = OCS.EMPRESA and OS.CATEGORIA_SERVICO = OCS.CATEGORIA_SERVICO)
                                    Where OS.EMPRESA = {((ParametroIntegracaoSimovaModel)ParametrizacaoSimova).Empresa}
                                        and not exists ({CNPUtils.MontaSQLTop($@"1 From {tabelaReferencia} S
                                                                                   Where S.EMPRESA = OS.EMPRESA
                                                                                    and S.{colunaReferencia} = OS.SERVICO", Conexao.BancoDados(), false)})";

            if (filtro.MaoDeObra != null && filtro.MaoDeObra != "")
            {
                selectServicosDisponiveis += $" and OS.MAODEOBRA like '%{filtro.MaoDeObra.Replace("'", "''")}%'";
            }

            if (filtro.ModeloServico != null && filtro.ModeloServico != "")
            {
                selectServicosDisponiveis += $" and OS.MODELO_SERVICO like '%{filtro.ModeloServico.Replace("'", "''")}%'";
            }

            if (filtro.DescricaoCategoriaServico != null && filtro.DescricaoCategoriaServico != "")
            {
                // The category description is first resolved to the matching category codes of the
                // company, which then filter OS.CATEGORIA_SERVICO.
                List<int> subQuery = DbContext.ObterListaScalar<int>($@"Select CATEGORIA_SERVICO From OFI_CATEGORIA_SERVICO 
                                                                                Where DES_CATEGORIA like '%{filtro.DescricaoCategoriaServico.Replace("'", "''")}%' 
                                                                                    and EMPRESA = {((ParametroIntegracaoSimovaModel)ParametrizacaoSimova).Empresa}");

                // When no category matches the description, a condition that no row meets is added,
                // so no service is returned.
                if (subQuery != null && subQuery.Count > 0)
                {
                    selectServicosDisponiveis += $" and OS.CATEGORIA_SERVICO in ({String.Join(',', subQuery)})";
                }
                else
                {
                    selectServicosDisponiveis += " and 1 = 0";
                }
            }

            return Conexao.GetInstance().ObterLista<ServicoSimovaModel>(selectServicosDisponiveis).ToArray();
        }

        /// <summary>
        /// Without a group number, items of every group of the company are returned. The left join
        /// keeps items that have no SIM_SERVICO record, leaving their Id and INTEGROU_SIMOVA empty.
        /// </summary>
        public ServicoSimovaModel[] ConsultaServicoItemGrupoServico(int? grupoServico = null)
        {
            string selectGrupoServicoItem = $@" Select  SGSI.EMPRESA Empresa,
                                            SGSI.GRUPO_SERVICO GrupoServico,
                                            SGSI.SERVICO Servico,
                                            OS.MAODEOBRA MaoDeObra,
                                            OS.MODELO_SERVICO ModeloServico,
                                            OCS.DES_CATEGORIA DescricaoCategoriaServico,
                                            SGSI.PORCENTAGEM Porcentagem,
                                            SGSI.UNIDADE_TEMPO Tempo,
                                            SS.ID Id,
                                            SS.INTEGROU_SIMOVA
                                    From SIM_GRUPO_SERVICO_ITEM SGSI
                                        Inner Join OFI_SERVICO OS On
                                        (SGSI.EMPRESA = OS.EMPRESA and SGSI.SERVICO = OS.SERVICO)
                                        Inner Join OFI_CATEGORIA_SERVICO OCS On
                                        (OS.EMPRESA = OCS.EMPRESA and OS.CATEGORIA_SERVICO = OCS.CATEGORIA_SERVICO)
                                        Left Join SIM_SERVICO SS On
                                        (OS.EMPRESA = SS.EMPRESA and OS.SERVICO = SS.SERVICO)
                                    Where SGSI.EMPRESA = {((ParametroIntegracaoSimovaModel)ParametrizacaoSimova).Empresa}
                                        {(grupoServico.HasValue ? $" and SGSI.GRUPO_SERVICO = {grupoServico}" : "")}
                                    Order by SGSI.SERVICO ASC";

            return Conexao.GetInstance().ObterLista<ServicoSimovaModel>(selectGrupoServicoItem).ToArray();
        }
    }
}
