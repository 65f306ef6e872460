/*
 * Searches service orders that have a warranty record, returning one distinct row per order,
 * warranty, latest status, customer and vehicle for a given Empresa and Revenda. The base query
 * fixes the joins, and each non-empty field of the filter appends one AND clause. The same filter
 * object is then passed as the parameter source, so each appended `:Name` placeholder binds to the
 * filter property of that name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    public class ScaOrdemServicoRrModulo : BaseModulo
    {
        /// <summary>
        /// For each warranty, the SDGA join keeps only the update row with the highest SEQUENCIA,
        /// so the status shown is the most recent one. The inner join to SCS then drops warranties
        /// that have no update row at all. CgcCpf comes from the legal-entity table when FISJUR is
        /// 'J' and from the person table otherwise.
        /// </summary>
        public List<ScaFiltroOrdemServicoRrResult> SelecionaFiltroOrdemServicoRr(ScaFiltroOrdemServicoRrRequest filtro, IDbTransaction dbTransaction = null)
        {
            var sql = $@"select distinct
                                OOS.EMPRESA Empresa,
                                OOS.REVENDA Revenda,
                                OOS.NRO_OS NroOs,
                                SDG.ID_GARANTIA IdGarantia,
                                SDG.NRO_RR NroRr,
                                SCS.DESC_SITUACAO_RR DescricaoSituacaoRr,
                                case fc.FISJUR when 'J' then pj.CGC
                                else cast(pf.CPF as varchar(11)) end CgcCpf,
                                FC.NOME NomeCliente,
                                OFS.CHASSI Chassi,
                                OFS.PLACA Placa
                           from SCA_DADOS_GARANTIA SDG
                           left join SCA_DADOS_GARANTIA_ATUALIZACAO SDGA on (SDGA.ID_GARANTIA = SDG.ID_GARANTIA
                                                                         and SDGA.SEQUENCIA = (select MAX(SDGA2.SEQUENCIA)
                                                                                                 from SCA_DADOS_GARANTIA_ATUALIZACAO SDGA2
                                                                                                where SDGA2.ID_GARANTIA = SDG.ID_GARANTIA))
                          inner join SCA_CAD_SITUACAO_RR SCS on (SCS.ID_SITUACAO_RR = SDGA.ID_SITUACAO_RR)
                          inner join OFI_ORDEM_SERVICO OOS on (OOS.EMPRESA = SDG.EMPRESA
                                                           and OOS.REVENDA = SDG.REVENDA
                                                           and OOS.NRO_OS = SDG.NRO_OS)
                          inner join CAC_CONTATO CC on (CC.EMPRESA = OOS.EMPRESA
                                                    and CC.REVENDA = OOS.REVENDA
                                                    and CC.CONTATO = OOS.CONTATO)
                          inner join FAT_CLIENTE FC on (FC.CLIENTE = CC.CLIENTE)
                           left join FAT_PESSOA_JURIDICA PJ on (PJ.CLIENTE = FC.CLIENTE)
                           left join FAT_PESSOA_FISICA PF on (PF.CLIENTE = FC.CLIENTE)
                          inner join OFI_FICHA_SEGUIMENTO OFS on (OFS.EMPRESA = OOS.EMPRESA
                                                              and OFS.REVENDA = OOS.REVENDA
                                                              and OFS.CHASSI = CC.CHASSI)
                          where OOS.EMPRESA = :Empresa
                            and OOS.REVENDA = :Revenda ";

            if (filtro.NroOs != null)
            {
                sql += " and OOS.NRO_OS = :NroOs ";
            }

            // The number is wrapped in % so LIKE does a contains match. For example, "123" becomes
            // "%123%". The wrapped value is written back into the caller's filter object, because
            // that object supplies the bound value.
            if (!string.IsNullOrEmpty(filtro.NroRr))
            {
                filtro.NroRr = $"%{filtro.NroRr}%";
                sql += " AND SDG.NRO_RR LIKE :NroRr ";
            }

            if (!string.IsNullOrEmpty(filtro.CodigoSituacaoRr))
            {
                sql += " and SCS.COD_SITUACAO_RR = :CodigoSituacaoRr ";
            }

            if (!string.IsNullOrEmpty(filtro.NomeCliente))
            {
                // The name is upper-cased and wrapped in %, so it matches FC.NOME only where the
                // stored name contains the upper-case text.
                filtro.NomeCliente = $"%{filtro.NomeCliente.ToUpper()}%";
                sql += " AND FC.NOME LIKE :NomeCliente";
            }

            if (!string.IsNullOrEmpty(filtro.Chassi))
            {
                sql += " and OFS.CHASSI = :Chassi ";
            }

            if (!string.IsNullOrEmpty(filtro.Placa))
            {
                sql += " and OFS.PLACA = :Placa ";
            }

            if (!string.IsNullOrEmpty(filtro.CgcCpf))
            {
                // The trimmed length picks which document column to compare. A 14-character value
                // exceeds 11 and is checked against PJ.CGC, while an 11-character value goes to
                // PF.CPF. The bound value itself is not trimmed.
                if (filtro.CgcCpf.Trim().Length > 11)
                {
                    sql += " and PJ.CGC = :CgcCpf ";
                }
                else
                { 
                     sql += " and PF.CPF = :CgcCpf ";                    
                }
            }

            return DbContext.ObterLista<ScaFiltroOrdemServicoRrResult>(sql, filtro, dbTransaction);
        }
    }
}
