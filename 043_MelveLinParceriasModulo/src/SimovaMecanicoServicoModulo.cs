/*
 * Reads and saves which mechanic is assigned to each service of a service order for the Simova
 * integration. ConsultaListagemMecanicoServicoOrdemServico returns the order's services, each main
 * service followed by the items of its service group, together with the mechanics offered by
 * OfiMecanicoModulo. SalvaMecanicoServicoOrdemServico takes the edited list back. Items that are
 * on OFI_SERVICO_OS and have a mechanic get it written to the order's launch. SIM_OS_SERVICO is
 * then inserted or updated for items absent from OFI_SERVICO_OS and for group services, and no
 * other item is written there. Company and dealer always come from ParametrizacaoSimova of the
 * base class.
 */
using MelveLin.DTO.Models.Parcerias;
using MelveLin.Geral.Compartilhado;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;

namespace MelveLin.Parcerias.Modulo
{
    public class SimovaMecanicoServicoModulo : SimovaBaseModulo
    {
        public SimovaMecanicoServicoModulo(int empresa, int revenda) : base(empresa, revenda)
        {
        }

        /// <summary>
        /// Builds a flat list in which each service of the order is marked Principal and is
        /// followed by the items of the group it heads, if any. Example: services 100 and 200,
        /// where 100 groups 101 and 102, give 100 (Principal), 101, 102, 200 (Principal). One extra
        /// query runs per service.
        /// </summary>
        private List<MecanicoServicoOrdemServicoSimovaModel> ConsultaMecanicoServicoOrdemServico(int ordemServico)
        {
            List<MecanicoServicoOrdemServicoSimovaModel> lstMecanicoServicoOrdemServicoRetono =
                new List<MecanicoServicoOrdemServicoSimovaModel>();

            // The inner joins drop order services that have no matching OFI_SERVICO or
            // OFI_MAODEOBRA row. The left join keeps services without a mechanic, whose
            // NomeMecanico then stays null.
            string sql = $" Select  OSO.SERVICO Servico,\n" +
                         $"                                            OMO.MAODEOBRA MaoDeObra,\n" +
                         $"                                            OMO.DES_RESUMIDA DescricaoMaoDeObra,\n" +
                         $"                                            OSO.MECANICO Mecanico,\n" +
                         $"                                            OM.NOME NomeMecanico\n" +
                         $"                                    From OFI_SERVICO_OS OSO \n" +
                         $"                                        Inner Join OFI_SERVICO OS On\n" +
                         $"                                            (OSO.EMPRESA = OS.EMPRESA and OSO.SERVICO = OS.SERVICO)\n" +
                         $"                                        Inner Join OFI_MAODEOBRA OMO On\n" +
                         $"                                            (OS.EMPRESA = OMO.EMPRESA and OS.MAODEOBRA = OMO.MAODEOBRA)\n" +
                         $"                                        Left Join OFI_MECANICO OM On\n" +
                         $"                                            (OSO.EMPRESA = OM.EMPRESA and OSO.REVENDA = OM.REVENDA and OSO.MECANICO = OM.MECANICO)\n" +
                         $"                                    Where OSO.EMPRESA = {this.ParametrizacaoSimova.Empresa}\n" +
                         $"                                        and OSO.REVENDA = {this.ParametrizacaoSimova.Revenda}\n" +
                         $"                                        and OSO.NRO_OS = {ordemServico}";

            List<MecanicoServicoOrdemServicoSimovaModel> lstMecanicoServicoOrdemServicoSimovaModel =
                Conexao.GetInstance().ObterLista<MecanicoServicoOrdemServicoSimovaModel>(sql);


            foreach (MecanicoServicoOrdemServicoSimovaModel mecanicoServico in lstMecanicoServicoOrdemServicoSimovaModel)
            {
                // Only rows from the first query are flagged. Items added below keep whatever
                // Principal value the mapping gives them.
                mecanicoServico.Principal = true;
                lstMecanicoServicoOrdemServicoRetono.Add(mecanicoServico);

                // Items come from SIM_GRUPO_SERVICO_ITEM where the current service is
                // GRUPO_SERVICO, excluding the row in which the group lists itself. Their mechanic
                // is read from SIM_OS_SERVICO rather than OFI_SERVICO_OS. A service that heads no
                // group yields no rows.
                sql = $" Select     SGSI.SERVICO Servico,\n" +
                      $"                                            OMO.MAODEOBRA MaoDeObra,\n" +
                      $"                                            OMO.DES_RESUMIDA DescricaoMaoDeObra,\n" +
                      $"                                            SOS.MECANICO Mecanico,\n" +
                      $"                                            OM.NOME NomeMecanico\n" +
                      $"                                    From OFI_ORDEM_SERVICO OOS\n" +
                      $"                                        Inner Join OFI_SERVICO_OS OSO On\n" +
                      $"                                            (OOS.EMPRESA = OSO.EMPRESA and OOS.REVENDA = OSO.REVENDA and OOS.NRO_OS = OSO.NRO_OS)\n" +
                      $"                                        Inner Join SIM_GRUPO_SERVICO_ITEM SGSI On\n" +
                      $"                                            (OSO.EMPRESA = SGSI.EMPRESA and OSO.SERVICO = SGSI.GRUPO_SERVICO)\n" +
                      $"                                        Left Join OFI_SERVICO OS On\n" +
                      $"                                            (SGSI.EMPRESA = OS.EMPRESA and SGSI.SERVICO = OS.SERVICO)\n" +
                      $"                                        Left Join OFI_MAODEOBRA OMO On\n" +
                      $"                                            (OS.EMPRESA = OMO.EMPRESA and OS.MAODEOBRA = OMO.MAODEOBRA)\n" +
                      $"                                        Left Join SIM_OS_SERVICO SOS On\n" +
                      $"                                            (OOS.EMPRESA = SOS.EMPRESA and OOS.REVENDA = SOS.REVENDA and OOS.NRO_OS = SOS.NRO_OS and SGSI.SERVICO = SOS.SERVICO)\n" +
                      $"                                        Left Join OFI_MECANICO OM On\n" +
                      $"                                            (SOS.EMPRESA = OM.EMPRESA and SOS.REVENDA = OM.REVENDA and SOS.MECANICO = OM.MECANICO)\n" +
                      $"                                    Where OOS.EMPRESA = {this.ParametrizacaoSimova.Empresa}\n" +
                      $"                                        and OOS.REVENDA = {this.ParametrizacaoSimova.Revenda}\n" +
                      $"                                        and OOS.NRO_OS = {ordemServico}\n" +
                      $"                                        and OSO.SERVICO = {mecanicoServico.Servico}\n" +
                      $"                                        and SGSI.SERVICO <> SGSI.GRUPO_SERVICO";

                lstMecanicoServicoOrdemServicoRetono.AddRange(Conexao.GetInstance().
                                                              ObterLista<MecanicoServicoOrdemServicoSimovaModel>(sql));
            }


            return lstMecanicoServicoOrdemServicoRetono;
        }

        /// <summary>
        /// Pairs the service list with the mechanics that OfiMecanicoModulo.ObtemMecanico returns
        /// for the same company and dealer, both as arrays.
        /// </summary>
        public MecanicoServicoOrdemServicoCdsSimovaModel ConsultaListagemMecanicoServicoOrdemServico(int ordemServico)
        {
            MecanicoServicoOrdemServicoCdsSimovaModel mecanicoServicoOrdemServicoCds =
                new MecanicoServicoOrdemServicoCdsSimovaModel
                {
                    Servico = this.ConsultaMecanicoServicoOrdemServico(ordemServico).ToArray(),
                    MecanicoDisponivel =
                    new OfiMecanicoModulo().ObtemMecanico(this.ParametrizacaoSimova.Empresa, this.ParametrizacaoSimova.Revenda, true).ToArray()
                };

            return mecanicoServicoOrdemServicoCds;
        }

        /// <summary>
        /// Starts from a success result and replaces it with false and the exception message if any
        /// step throws, so the caller never gets an exception. A null argument does nothing and
        /// returns success, and a null MecanicoServico array throws inside the try. Items are saved
        /// one by one with no transaction in this method, so items written before a failure are not
        /// undone here.
        /// </summary>
        public RetornoSimovaBeltaroModel SalvaMecanicoServicoOrdemServico(int ordemServico, SalvaMecanicoServicoOrdemServicoSimovaModel mecanicoServico)
        {
            RetornoSimovaBeltaroModel retornoSimovaBeltaroModel = new RetornoSimovaBeltaroModel(true, null);

            try
            {
                if (mecanicoServico != null && mecanicoServico.MecanicoServico.Length > 0)
                {
                    foreach (MecanicoServicoOrdemServicoSimovaModel mecanicoServicoItem in mecanicoServico.MecanicoServico)
                    {
                        // Shared WHERE fragment used by both existence checks and by the update.
                        // It locates one service of this order for the company and dealer.
                        string sqlWhereUpdateDelete =
                        $@"    Where EMPRESA = {this.ParametrizacaoSimova.Empresa} 
                                                        and REVENDA = {this.ParametrizacaoSimova.Revenda}
                                                        and NRO_OS = {ordemServico}
                                                        and SERVICO = {mecanicoServicoItem.Servico}";

                        // True when the service is on the order in OFI_SERVICO_OS. Items absent
                        // from it give false and go straight to the SIM_OS_SERVICO write.
                        bool updateOuDeleteOS = Conexao.GetInstance().GetScalar<int>(
                                        CNPUtils.MontaSQLTop("1 From OFI_SERVICO_OS " + sqlWhereUpdateDelete)) == 1;


                        if (updateOuDeleteOS)
                        {
                            if (mecanicoServicoItem.Mecanico != null)
                            {
                                // GetLancamento from the base class finds this service's launch on
                                // the order, and the mechanic is written to its NroLancamento.
                                new OfiServicoOSModulo().
                                    GravaMecanicoEmLancamentoDaOS(this.ParametrizacaoSimova.Empresa,
                                                                  this.ParametrizacaoSimova.Revenda,
                                                                  ordemServico,
                                                                  this.GetLancamento(ordemServico, null, mecanicoServicoItem.Servico.ToString()).NroLancamento,
                                                                  mecanicoServicoItem.Mecanico.Value);

                                // A group service has a SIM_GRUPO_SERVICO_ITEM row that names
                                // itself as both group and item. That self row is the marker
                                // tested here, and it is the same row
                                // ConsultaMecanicoServicoOrdemServico leaves out of the item list.
                                int grupoServico = Conexao.GetInstance().GetScalar<int>($@"  Select 1 
                                                                                        From SIM_GRUPO_SERVICO_ITEM  
                                                                                        Where EMPRESA = {this.ParametrizacaoSimova.Empresa}
                                                                                            and GRUPO_SERVICO = {mecanicoServicoItem.Servico}
                                                                                            and SERVICO = {mecanicoServicoItem.Servico}");

                                //se for um grupo de serviço já veio com a tabela atualizada pela procedure, então não precisa da atualização abaixo
                                if (grupoServico == 1)
                                {
                                    // Clearing the flag sends a group service on to the
                                    // SIM_OS_SERVICO write below. A non-group service keeps the
                                    // flag true and gets no write there.
                                    updateOuDeleteOS = false;
                                }
                            }
                        }

                        // Reached by items absent from OFI_SERVICO_OS and by group services
                        // cleared above. An item that is on the order but has a null Mecanico
                        // keeps the flag true and is not written anywhere.
                        if (!updateOuDeleteOS)
                        {
                            // Mecanico is bound from the item, so a null Mecanico stores null. The
                            // keys come from the shared WHERE fragment.
                            string sqlUpdate =
                                    $@"    Update SIM_OS_SERVICO Set MECANICO = :Mecanico {sqlWhereUpdateDelete}";

                            // Servico and Mecanico are bound from the item, while company, dealer
                            // and order number are inlined.
                            string sqlInsert =
                                    $@"      Insert into SIM_OS_SERVICO (EMPRESA, REVENDA, NRO_OS, SERVICO, MECANICO) 
                                                    Values({this.ParametrizacaoSimova.Empresa}, {this.ParametrizacaoSimova.Revenda}, {ordemServico}, :Servico, :Mecanico)";

                            // Updates when a row already exists for this service of the order, and
                            // inserts otherwise, so saving again changes the existing row instead
                            // of adding a second one.
                            if (Conexao.GetInstance().GetScalar<int>(CNPUtils.MontaSQLTop("1 From SIM_OS_SERVICO " + sqlWhereUpdateDelete)) == 1)
                            {
                                Conexao.GetInstance().Execute(sqlUpdate, mecanicoServicoItem);
                            }
                            else
                            {
                                Conexao.GetInstance().Execute(sqlInsert, mecanicoServicoItem);
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                retornoSimovaBeltaroModel = new RetornoSimovaBeltaroModel(false, exception.Message);
            }

            return retornoSimovaBeltaroModel;
        }
    }
}
