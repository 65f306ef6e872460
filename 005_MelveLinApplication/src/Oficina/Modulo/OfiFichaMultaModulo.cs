/*
 * Reads and writes traffic-fine records of a vehicle in OFI_FICHA_MULTA, looked up by chassis. The
 * read lists the fines of one chassis with the driver's name. Where a fine is tied to a contract
 * movement, it also returns that movement's invoice number and date. Inserts send every column,
 * while updates and deletes find one fine by chassis, fine code and guide number, which act as its
 * key. Every method takes an optional transaction that is passed to DbContext, so several calls
 * can share one unit of work.
 */
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Application.Oficina.Modulo
{
    public class OfiFichaMultaModulo : BaseModulo
    {
        /// <summary>
        /// Parameterless form for callers without a context. It forwards null to the other
        /// constructor, and BaseModulo decides how to handle that null.
        /// </summary>
        public OfiFichaMultaModulo() : this(null)
        {
        }

        /// <summary>
        /// The context given here goes to BaseModulo, and every query and command below runs on its
        /// DbContext.
        /// </summary>
        public OfiFichaMultaModulo(IMelveLinDbContext _dbContext) : base(_dbContext)
        {
        }


        /// <summary>
        /// The query has no ORDER BY, so callers must not rely on the order of the returned fines.
        /// </summary>
        public List<OfiFichaMultaModel> ObterMultas(string chassi, IDbTransaction transaction = null)
        {
            // Aliases give the OfiFichaMultaModel property names. The inner join to FAT_CLIENTE on
            // CONDUTOR drops any fine whose driver has no client row. The two left joins keep
            // fines that have no contract movement or invoice, and then FaturamentoNumeroNF and
            // FaturamentoDataNF are null. The movement is matched on company, dealer, contract,
            // vehicle, vehicle counter and ORDEM = ORDEM_LANCAMENTO. The invoice header is then
            // matched on company, dealer, number, series, transaction type and counter.
            var sql = @"select OFM.CHASSI as Chassi,
                                  OFM.EMPRESA as Empresa,
                                  OFM.REVENDA as Revenda,
                                  OFM.CONTRATO as Contrato,
                                  OFM.VEICULO as Veiculo,
                                  OFM.CONTADOR_VEICULO as ContadorVeiculo,
                                  OFM.CONDUTOR as Condutor,
                                  OFM.DTA_MULTA as DataMulta,
                                  OFM.CIDADE as Cidade,
                                  OFM.LOCAL as Local,
                                  OFM.COD_MULTA as CodigoMulta,
                                  OFM.GUIA as Guia,
                                  OFM.DESCRICAO as Descricao,
                                  OFM.DTA_VENCIMENTO as DataVencimento,
                                  OFM.VAL_MULTA as ValorMulta,
                                  OFM.VAL_DESCONTO as ValorDesconto,
                                  OFM.VAL_UFIR as ValorUfir,
                                  OFM.MULTA_PAGA as MultaPaga,
                                  OFM.DTA_AVISO as DataAviso,
                                  OFM.RECURSO as Recurso,
                                  OFM.RESPONSAVEL_RECURSO as ResponsavelRecurso,
                                  OFM.DTA_ENVIO_RECURSO as DataEnvioRecurso,
                                  OFM.PROTOCOLO_DETRAN as ProtocoloDetran,
                                  OFM.OBSERVACAO_RECURSO as ObservacaoRecurso,
                                  OFM.ORDEM_LANCAMENTO as OrdemLancamento,
                                  OFM.STATUS as Status,
                                  OFM.CLIENTE_AVISO as ClienteAviso,
                                  OFM.SERIE_MULTA as SerieMulta,
                                  FC.NOME as NomeCliente,
								  LCM.NUMERO_NOTA_FISCAL as FaturamentoNumeroNF,
								  FMC.DTA_DOCUMENTO as FaturamentoDataNF
                             from OFI_FICHA_MULTA OFM
					              join FAT_CLIENTE FC
                                    on FC.CLIENTE = OFM.CONDUTOR
							    left join	LOC_CONTRATO_MOVIMENTO LCM 
                                        on (    LCM.EMPRESA          = OFM.EMPRESA
                                            and LCM.REVENDA          = OFM.REVENDA
											and LCM.CONTRATO         = OFM.CONTRATO
											and LCM.VEICULO          = OFM.VEICULO
											and LCM.CONTADOR_VEICULO = OFM.CONTADOR_VEICULO							
											and LCM.ORDEM            = OFM.ORDEM_LANCAMENTO
										   )
                                  left join FAT_MOVIMENTO_CAPA FMC 
                                         on (    FMC.EMPRESA = LCM.EMPRESA 
									         and FMC.REVENDA = LCM.REVENDA 
											and  FMC.NUMERO_NOTA_FISCAL = LCM.NUMERO_NOTA_FISCAL 
											and  FMC.SERIE_NOTA_FISCAL  = LCM.SERIE_NOTA_FISCAL
											and  FMC.TIPO_TRANSACAO     = LCM.TIPO_TRANSACAO
											and  FMC.CONTADOR = LCM.CONTADOR
										   )
                            where OFM.CHASSI = :chassi";

            // chassi binds to :chassi by name, and the transaction lets the read run inside the
            // caller's unit of work.
            return DbContext.ObterLista<OfiFichaMultaModel>(sql, new { chassi }, transaction);
        }

        /// <summary>
        /// Inserts one fine with every column, including CHASSI, COD_MULTA and GUIA, which the
        /// update and delete use as their key.
        /// </summary>
        public void InserirMulta(OfiFichaMultaIncluirModel registro, IDbTransaction transaction = null)
        {
            // Each placeholder is bound from the registro property of the same name, so
            // OfiFichaMultaIncluirModel needs a property for each of the 28. For example,
            // :DataMulta fills DTA_MULTA from registro.DataMulta.
            var sql = @"insert into OFI_FICHA_MULTA (CHASSI,
                                                        EMPRESA,
                                                        REVENDA,
                                                        CONTRATO,
                                                        VEICULO,
                                                        CONTADOR_VEICULO,
                                                        CONDUTOR,
                                                        DTA_MULTA,
                                                        CIDADE,
                                                        LOCAL,
                                                        COD_MULTA,
                                                        GUIA,
                                                        DESCRICAO,
                                                        DTA_VENCIMENTO,
                                                        VAL_MULTA,
                                                        VAL_DESCONTO,
                                                        VAL_UFIR,
                                                        MULTA_PAGA,
                                                        DTA_AVISO,
                                                        RECURSO,
                                                        RESPONSAVEL_RECURSO,
                                                        DTA_ENVIO_RECURSO,
                                                        PROTOCOLO_DETRAN,
                                                        OBSERVACAO_RECURSO,
                                                        ORDEM_LANCAMENTO,
                                                        STATUS,
                                                        CLIENTE_AVISO,
                                                        SERIE_MULTA
                           							   ) 
                                                values (:Chassi,
                           					            :Empresa,
                                                        :Revenda,
                                                        :Contrato,
                                                        :Veiculo,
                                                        :ContadorVeiculo,
                                                        :Condutor,
                                                        :DataMulta,
                                                        :Cidade,
                                                        :Local,
                                                        :CodigoMulta,
                                                        :Guia,
                                                        :Descricao,
                                                        :DataVencimento,
                                                        :ValorMulta,
                                                        :ValorDesconto,
                                                        :ValorUfir,
                                                        :MultaPaga,
                                                        :DataAviso,
                                                        :Recurso,
                                                        :ResponsavelRecurso,
                                                        :DataEnvioRecurso,
                                                        :ProtocoloDetran,
                                                        :ObservacaoRecurso,
                                                        :OrdemLancamento,
                                                        :Status,
                                                        :ClienteAviso,
                                                        :SerieMulta
                           							   )";

            DbContext.Execute(sql, registro, transaction);

        }

        /// <summary>
        /// Overwrites every other column of one fine. CHASSI, COD_MULTA and GUIA only select the
        /// row and cannot change here, so moving a fine to another code or guide takes ExcluirMulta
        /// followed by InserirMulta.
        /// </summary>
        public void AlterarMulta(OfiFichaMultaIncluirModel registro, IDbTransaction transaction = null)
        {
            // The method returns no affected-row count, so a caller cannot tell from it whether
            // the key matched a row.
            var sql = @"update OFI_FICHA_MULTA
                              set EMPRESA = :Empresa,
                                  REVENDA = :Revenda,
                                  CONTRATO = :Contrato,
                                  VEICULO = :Veiculo,
                                  CONTADOR_VEICULO = :ContadorVeiculo,
                                  CONDUTOR = :Condutor,
                                  DTA_MULTA = :DataMulta,
                                  CIDADE = :Cidade,
                                  LOCAL = :Local,                                  
                                  DESCRICAO = :Descricao,
                                  DTA_VENCIMENTO = :DataVencimento,
                                  VAL_MULTA = :ValorMulta,
                                  VAL_DESCONTO = :ValorDesconto,
                                  VAL_UFIR = :ValorUfir,
                                  MULTA_PAGA = :MultaPaga,
                                  DTA_AVISO = :DataAviso,
                                  RECURSO = :Recurso,
                                  RESPONSAVEL_RECURSO = :ResponsavelRecurso,
                                  DTA_ENVIO_RECURSO = :DataEnvioRecurso,
                                  PROTOCOLO_DETRAN = :ProtocoloDetran,
                                  OBSERVACAO_RECURSO = :ObservacaoRecurso,
                                  ORDEM_LANCAMENTO = :OrdemLancamento,
                                  STATUS = :Status,
                                  CLIENTE_AVISO = :ClienteAviso,
                                  SERIE_MULTA = :SerieMulta
                            where CHASSI = :Chassi
							  and COD_MULTA = :CodigoMulta
							  and GUIA = :Guia";

            DbContext.Execute(sql, registro, transaction);
        }

        /// <summary>
        /// Removes the fine with the same three-part key as the update. OfiFichaMultaExcluirModel
        /// must expose Chassi, CodigoMulta and Guia for the binding.
        /// </summary>
        public void ExcluirMulta(OfiFichaMultaExcluirModel registro, IDbTransaction transaction = null)
        {
            var sql = @"delete from OFI_FICHA_MULTA 
                            where CHASSI = :Chassi
							  and COD_MULTA = :CodigoMulta
							  and GUIA = :Guia";

            DbContext.Execute(sql, registro, transaction);

        }
    }
}
