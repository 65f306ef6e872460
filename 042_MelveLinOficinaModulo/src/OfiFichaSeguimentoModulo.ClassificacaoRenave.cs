/*
 * Reads and updates vehicle tracking records in OFI_FICHA_SEGUIMENTO, keyed mainly by chassi and
 * sometimes by plate, company or dealer. Most methods build a fixed SQL text and run it through
 * DbContext with an anonymous object or the request itself as the parameter source, so property
 * names must match the bind names. Several methods accept an optional transaction so a caller can
 * chain them in one unit of work. ClassificarVeiculo opens its own transaction, updates the
 * maintenance group and recalculates periodic services before committing.
 * AlterarRevendaFichaSeguimento writes a before/after change log after moving the record to
 * another dealer.
 */
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Models.Fabrica.Drabetix;
using MelveLin.DTO.Models.Fabrica.Renault;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo;
using MelveLin.Veiculo.CicloVida;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Net;
using DataModel = MelveLin.DTO.Models;
using DTO = MelveLin.DTO;
using ExceptionManager = MelveLin.ExceptionManager;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiFichaSeguimentoModulo : BaseModulo, IOfiFichaSeguimentoModulo
    {
        /// <summary>
        /// Returns the SELECT text for a client's vehicle data, choosing between two variants by
        /// brand through CNPMarcas.VerificaMarca. Both join the tracking record to its owner/user
        /// row, so a chassi not linked to the given client yields no rows.
        /// </summary>
        private string MontaSegundoSqlTrocaVeiculoCliente(string marca)
        {
            string strSqlUpdateFicha = "";

            // The two variants bind different parameters. The Selrozo text uses :codigoCliente and
            // :empresa and resolves the model through VEI_MODELO matched on MODELO_SELROZO. The
            // other uses :codigoCliente and :chassi. Callers must supply the set that matches the
            // brand.
            if (CNPMarcas.VerificaMarca(marca, "TOYO"))
            {
                // The inner subquery VM3 narrows VEI_MODELO to the bound company before the outer
                // join. A vehicle whose model has no counterpart in that company still comes back,
                // with a null Modelo column.
                strSqlUpdateFicha = @"SELECT FS.Chassi, 
                                    FS.Placa, 
                                    VM3.Modelo, 
                                    FS.Ano_Fabricacao as AnoFabricacao, 
                                    FS.Ano_Modelo as AnoModelo, 
                                    FS.Categoria, 
                                    FS.KM_Media as KMMedia, 
                                    FS.KM_Atual as KMAtual, 
                                    FS.Tipo_Veiculo as TipoVeiculo, 
                                    FS.Combustivel, 
                                    COR.Cor,
                                    COR.Des_Cor as DesCor,
                                    FS.GRUPO_MANUTENCAO as GrupoManutencao,
                                    VOM.DES_COMBUSTIVEL as DesCombustivel
                               from OFI_FICHA_SEGUIMENTO FS 
                              inner join OFI_FICHA_PROPRIETARIO_USUARIO FPU on (FPU.CHASSI = FS.CHASSI
                                                                            and FPU.CLIENTE_USUARIO = :codigoCliente )
                               left outer join VEI_MODELO VM on (VM.EMPRESA = FS.EMPRESA
                                                             and VM.MODELO = FS.MODELO)
                               left outer join (select VM2.EMPRESA, VM2.MODELO, VM2.MODELO_SELROZO
                                                  from VEI_MODELO VM2
                                                 where VM2.EMPRESA = :empresa ) VM3 on (VM3.EMPRESA = :empresa
                                                                                    and VM3.MODELO = VM.MODELO and VM3.MODELO_SELROZO = VM.MODELO_SELROZO),
                               VEI_COR COR, VEI_COMBUSTIVEL VOM
                               where COR.EMPRESA = FS.EMPRESA
                                 and COR.COR = FS.COR
                                 and VOM.COMBUSTIVEL = FS.COMBUSTIVEL";
            }
            else
            {
                // This variant reads the model code straight from the tracking record instead of
                // going through VEI_MODELO.
                strSqlUpdateFicha = @" select FS.Chassi, 
                                     FS.Placa, 
                                     FS.Modelo, 
                                     FS.Ano_Fabricacao as AnoFabricacao, 
                                     FS.Ano_Modelo as AnoModelo, 
                                     FS.Categoria,
                                     FS.KM_Media as KMMedia, 
                                     FS.KM_Atual as KMAtual, 
                                     FS.Tipo_Veiculo as TipoVeiculo, 
                                     FS.Combustivel,
                                     COR.Cor, 
                                     COR.Des_Cor as DesCor, 
                                     FS.GRUPO_MANUTENCAO as GrupoManutencao,
                                     VOM.DES_COMBUSTIVEL as DesCombustivel
                                from OFI_FICHA_SEGUIMENTO FS 
                               inner join OFI_FICHA_PROPRIETARIO_USUARIO FPU
                                  on (FPU.CHASSI = FS.CHASSI
                                 and FPU.CLIENTE_USUARIO = :codigoCliente), VEI_COR COR, VEI_COMBUSTIVEL VOM
                               where FS.CHASSI = :chassi
                                 and COR.EMPRESA = FS.EMPRESA
                                 and COR.COR = FS.COR
                                 and VOM.COMBUSTIVEL = FS.COMBUSTIVEL ";
            }

            // The result stays empty only if neither branch runs, which cannot happen: one of the
            // two texts is always assigned.
            return strSqlUpdateFicha;
        }

        /// <summary>
        /// Updates only the plate and/or the licensing date, leaving the other columns unchanged.
        /// The request object is passed whole as parameters, so its Placa, DtaEmplacamento and
        /// Chassi properties feed the matching bind names.
        /// </summary>
        public void AtualizarFichaSeguimentoDrabetix(AtualizarFichaSeguimentoDrabetixRequest request)
        {
            // Accumulates the SET clause. For example, a plate with no date gives " PLACA = :Placa
            // ", while both give " PLACA = :Placa ,  DTA_EMPLACAMENTO = :DtaEmplacamento ".
            string campos = "";

            if (!String.IsNullOrEmpty(request.Placa))
            {
                campos += " PLACA = :Placa ";
            }

            if (request.DtaEmplacamento != null)
            {
                // The comma is added only when a plate clause already exists, so a date-only
                // update does not begin with a stray separator.
                if (!String.IsNullOrEmpty(campos))
                {
                    campos += ", ";
                }

                campos += " DTA_EMPLACAMENTO = :DtaEmplacamento ";
            }

            // With neither field supplied there is nothing to set, and an "UPDATE ... SET WHERE"
            // would be invalid SQL, so the method returns without touching the database.
            if (String.IsNullOrEmpty(campos))
            {
                return;
            }

            string sqlUpdate = "UPDATE OFI_FICHA_SEGUIMENTO SET " + campos +
                               " WHERE CHASSI = :Chassi ";

            DbContext.Execute(sqlUpdate, request);
        }

        /// <summary>
        /// Sets the vehicle's maintenance group from the four usage-condition flags, then
        /// recalculates its periodic services in the same transaction. It returns a fixed success
        /// message.
        /// </summary>
        public string ClassificarVeiculo(CondicoesUsoRequest request)
        {
            string sqlUpdate = @"update OFI_FICHA_SEGUIMENTO
                                    set GRUPO_MANUTENCAO = :GrupoManutencao
                                  where CHASSI = :Chassi";
            // The chassi and record checks run before the transaction begins. Their 412 errors
            // therefore reach the caller as they are, instead of being wrapped into the 500 error
            // raised by the catch block.
            if (string.IsNullOrEmpty(request.Chassi))
            {
                throw new ExceptionManager.BeltaroException("Chassi não informado!", null, 412);
            }

            var fichaSeguimento = ObterFichaSeguimento(
                    new DTO.Requests.Oficina.FichaSeguimento.ObterFichaSeguimentoRequest
                    {
                        Chassi = request.Chassi
                    });
            if (fichaSeguimento == null)
            {
                throw new ExceptionManager.BeltaroException("Chassi inválido.", null, 412);
            }
            else if (fichaSeguimento.Excluido.HasValue && fichaSeguimento.Excluido.Value != 'N')
            {
                throw new ExceptionManager.BeltaroException("Nenhum registro foi encontrado para as opções informadas.", null, 412);
            }

            EnumGrupoManutencao grupoManutencao;
            // Any single flag set makes the group Severo. Only all four false gives Normal; for
            // example, Check3 alone already yields Severo.
            if (request.Check1 || request.Check2 || request.Check3 || request.Check4)
            {
                grupoManutencao = EnumGrupoManutencao.Severo;
            }
            else
            {
                grupoManutencao = EnumGrupoManutencao.Normal;
            }

            IDbTransaction transaction = DbContext.BeginTrasaction();
            try
            {
                // The update runs on the same transaction that the recalculation below uses. That
                // way the periodic calculation sees the new group before anything is committed.
                DbContext.Execute(sqlUpdate,
                                    new
                                    {
                                        GrupoManutencao = grupoManutencao,
                                        request.Chassi
                                    }, transaction);

                CalculaPeriodicoTransacionada calculaPeriodicoTransacionada = new CalculaPeriodicoTransacionada(DbContext, transaction);
                // The three empty strings, the null and the false are passed positionally to
                // CalculaPeriodicos. Their order must follow that method's signature.
                calculaPeriodicoTransacionada.CalculaPeriodicos(request.Empresa, request.Revenda, request.Chassi, request.KmAtual, "", "", "", null, false);

                // Commit and rollback go through DbContext, not the local transaction variable, so
                // DbContext is expected to track the transaction it began.
                DbContext.CommitTransaction();
                return "Atualização Efetuada com Sucesso.";
            }
            catch (Exception e)
            {
                // Any failure in the update or the recalculation undoes both. The original message
                // is kept as the detail of the new exception, and the HTTP 500 code replaces
                // whatever the inner error carried.
                DbContext.RollbackTransaction();
                throw new ExceptionManager.BeltaroException("Falha ao classificar veículo", e.Message, new System.Diagnostics.StackTrace(true),
                                                 (int)HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Moves a tracking record to another dealer within the given company and logs the change.
        /// Everything runs on the supplied context and optional transaction.
        /// </summary>
        public void AlterarRevendaFichaSeguimento(int novaRevenda, int empresa, int revenda, string chassi, IMelveLinDbContext context, DbTransaction transaction = null)
        {
            var requestFichaSeguimento = new DTO.Requests.Oficina.FichaSeguimento.ObterFichaSeguimentoRequest
            {
                Chassi = chassi
            };

            // The record is read twice so there are two separate objects. The first stays as the
            // "before" image, and only the second gets the new dealer value for the log
            // comparison.
            var fichaSeguimentoOld = ObterFichaSeguimento(requestFichaSeguimento);
            var fichaSeguimentoNew = ObterFichaSeguimento(requestFichaSeguimento);
            // If no record exists for the chassi, ObterFichaSeguimento's result is null here and
            // setting Revenda throws a NullReferenceException before any update runs.
            fichaSeguimentoNew.Revenda = novaRevenda;

            // The WHERE clause also matches the current company and dealer. A record filed under a
            // different dealer is therefore left unchanged.
            string sqlUpdate = @"UPDATE 
                                    OFI_FICHA_SEGUIMENTO 
                                SET 
                                    REVENDA = :novaRevenda
                                WHERE 
                                    EMPRESA = :empresa 
                                    AND REVENDA = :revenda 
                                    AND CHASSI = :chassi ";

            context.Execute(sqlUpdate,
                new
                {
                    novaRevenda = novaRevenda,
                    empresa = empresa,
                    revenda = revenda,
                    chassi = chassi
                },
                transaction);


            FuncoesGerais geral = new FuncoesGerais(context);
            // The log key is built from the new dealer. For example, company 1, new dealer 5 and
            // chassi "ABC123" give "1-5-ABC123", with "A" as the operation type.
            geral.GravaLogAlteracao(empresa, novaRevenda, "A", "OFI_FICHA_SEGUIMENTO",
                $"{empresa}-{novaRevenda}-{chassi}", fichaSeguimentoOld, fichaSeguimentoNew, transaction);
        }

        /// <summary>
        /// Reads the mileage and CRV document fields used for RENAVE. The column aliases map onto
        /// InfoRenaveVeiculoModel properties by name.
        /// </summary>
        public InfoRenaveVeiculoModel ConsultaInfoRenaveVeiculo(string chassi)
        {
            string cmdSql = @"select  
                            CHASSI as Chassi,
                            KM_ATUAL as KmAtual,
                            DTA_ATUALIZACAO_KM DtaAtualizacaoKm,
                            COD_SEG_CRV CodSegCrv,
                            NRO_CRV NroCrv,
                            TIPO_CRV TipoCrv
                        from OFI_FICHA_SEGUIMENTO WHERE CHASSI = :chassi ";

            return DbContext.Obter<InfoRenaveVeiculoModel>(cmdSql, new { chassi });
        }

        /// <summary>
        /// Writes back the same five fields that ConsultaInfoRenaveVeiculo reads, keyed by
        /// model.Chassi. Every field is overwritten, so a null property clears its column.
        /// </summary>
        public void AlteraInfoRenaveVeiculo(InfoRenaveVeiculoModel model)
        {
            var cmdSql = @"UPDATE OFI_FICHA_SEGUIMENTO SET 
                            KM_ATUAL = :KmAtual,
                            DTA_ATUALIZACAO_KM = :DtaAtualizacaoKm,
                            COD_SEG_CRV= :CodSegCrv,
                            NRO_CRV = :NroCrv,
                            TIPO_CRV = :TipoCrv
                        WHERE CHASSI = :Chassi ";
            DbContext.Execute(cmdSql, model);
        }

        /// <summary>
        /// Builds a new four-item list on every call, with each code equal to its description.
        /// Callers can change the list without affecting later calls.
        /// </summary>
        public List<TipoGenericoModel> TipoCRV()
        {
            return new List<TipoGenericoModel>()
            {
                new TipoGenericoModel() { Codigo = "AZUL", Descricao = "AZUL"},
                new TipoGenericoModel() { Codigo = "VERDE", Descricao = "VERDE"},
                new TipoGenericoModel() { Codigo = "BRANCO", Descricao = "BRANCO"},
                new TipoGenericoModel() { Codigo = "DIGITAL", Descricao = "DIGITAL"}
            };
        }

        /// <summary>
        /// The optional transaction lets a caller read rows it has changed but not yet committed
        /// within its own unit of work.
        /// </summary>
        public CaracteristicasVeiculoOfiModel ObterCaracteristicas(string chassi, IDbTransaction transaction = null)
        {
            string sql = @"SELECT PLACA Placa, 
        		               ANO_FABRICACAO AnoFabricacao, 
			        		   ANO_MODELO AnoModelo, 
					           COMBUSTIVEL Combustivel, 
					           KM_MEDIA KmMedia, 
        					   PACOTE Pacote,
		        			   PESO_LIQUIDO PesoLiquido,
					           PESO_BRUTO PesoBruto
                          FROM OFI_FICHA_SEGUIMENTO 
				         WHERE CHASSI = :chassi";

            return DbContext.Obter<CaracteristicasVeiculoOfiModel>(sql, new { chassi = chassi }, transaction);
        }

        public DataModel.Oficina.OfiFichaSeguimento ObterFichaSeguimentoPlaca(string placa, DbTransaction transaction = null)
        {
            // A null, empty or whitespace plate is rejected before any query runs.
            if (string.IsNullOrWhiteSpace(placa))
                throw new ExceptionManager.BeltaroParametrosRequestInvalidos();

            // Each alias must match an OfiFichaSeguimento property name for the mapping to fill
            // it. A column added here without a matching property is not mapped.
            string sql = @"SELECT FichaSeguimento.CHASSI Chassi
        , FichaSeguimento.PLACA Placa
        , FichaSeguimento.MODELO Modelo
        , FichaSeguimento.ANO_FABRICACAO AnoFabricacao
        , FichaSeguimento.ANO_MODELO AnoModelo
        , FichaSeguimento.COR Cor
        , FichaSeguimento.TIPO_VEICULO TipoVeiculo
        , FichaSeguimento.COMBUSTIVEL Combustivel
        , FichaSeguimento.KM_MEDIA KmMedia
        , FichaSeguimento.CATEGORIA Categoria
        , FichaSeguimento.EMPRESA Empresa
        , FichaSeguimento.REVENDA Revenda
        , FichaSeguimento.CEP_PLACA CepPlaca
        , FichaSeguimento.VERSAO Versao
        , FichaSeguimento.MOTOR Motor
        , FichaSeguimento.IDENTIFICACAO Identificacao
        , FichaSeguimento.COD_FROTA CodFrota
        , FichaSeguimento.CERTIFICADO Certificado
        , FichaSeguimento.COR_CARRETA CorCarreta
        , FichaSeguimento.DTA_FATURA_FAB DtaFaturaFab
        , FichaSeguimento.DTA_VENDA DtaVenda
        , FichaSeguimento.DTA_ENTREGA DtaEntrega
        , FichaSeguimento.PNEUS Pneus
        , FichaSeguimento.OBSERVACAO Observacao
        , FichaSeguimento.RENAVAM Renavam
        , FichaSeguimento.ACABAMENTO Acabamento
        , FichaSeguimento.GUIA_IMPORTACAO GuiaImportacao
        , FichaSeguimento.DTA_GUIA_IMPORTACAO DtaGuiaImportacao
        , FichaSeguimento.DOC_IMPORTACAO DocImportacao
        , FichaSeguimento.DTA_IMPORTACAO DtaImportacao
        , FichaSeguimento.PAIS_ORIGEM PaisOrigem
        , FichaSeguimento.CHASSI_PAIS_ORIGEM ChassiPaisOrigem
        , FichaSeguimento.MOTORIZACAO Motorizacao
        , FichaSeguimento.PORTAS Portas
        , FichaSeguimento.LISTA_NEGRA ListaNegra
        , FichaSeguimento.PACOTE Pacote
        , FichaSeguimento.CABINA Cabina
        , FichaSeguimento.DIFERENCIAL Diferencial
        , FichaSeguimento.CAMBIO Cambio
        , FichaSeguimento.COD_CHAVE CodChave
        , FichaSeguimento.CILINDRADA Cilindrada
        , FichaSeguimento.TIPO_PINTURA TipoPintura
        , FichaSeguimento.MOLICAR Molicar
        , FichaSeguimento.KM_MEDIA_ANTERIOR KmMediaAnterior
        , FichaSeguimento.NRO_CRV NroCrv
        , FichaSeguimento.DTA_PRIMEIRA_VENDA DtaPrimeiraVenda
        , FichaSeguimento.SEGUIMENTO Seguimento
        , FichaSeguimento.VALOR_ABRIRAZODO ValorAbrirazodo
        , FichaSeguimento.ONUS Onus
        , FichaSeguimento.TIPO_FROTA TipoFrota
        , FichaSeguimento.CAMINHOES_MODELO CaminhoesModelo
        , FichaSeguimento.CAMINHOES_CARGA CaminhoesCarga
        , FichaSeguimento.CAMINHOES_PBT CaminhoesPbt
        , FichaSeguimento.CAMINHOES_CONFIGURACAO CaminhoesConfiguracao
        , FichaSeguimento.CAMINHOES_CARROCERIA CaminhoesCarroceria
        , FichaSeguimento.CAMINHOES_TIPO_CARROCERIA CaminhoesTipoCarroceria
        , FichaSeguimento.PESO_LIQUIDO PesoLiquido
        , FichaSeguimento.PESO_BRUTO PesoBruto
        , FichaSeguimento.NUMERO_SERIE NumeroSerie
        , FichaSeguimento.DIST_EIXO DistEixo
        , FichaSeguimento.COND_VIN CondVin
        , FichaSeguimento.CM3 Cm3
        , FichaSeguimento.EXCLUIDO Excluido
        , FichaSeguimento.NUMERO_DUT NumeroDut
        , FichaSeguimento.VEICULO_TEST_DRIVE VeiculoTestDrive
        , FichaSeguimento.DURACAO_TEST_DRIVE DuracaoTestDrive
        , FichaSeguimento.POTENCIA_MOTOR PotenciaMotor
        , FichaSeguimento.RODADO_TRASEIRO RodadoTraseiro
        , FichaSeguimento.RODADO_DIANTEIRO RodadoDianteiro
        , FichaSeguimento.SERIE_EIXO_DIANTEIRO SerieEixoDianteiro
        , FichaSeguimento.SERIE_EIXO_TRASEIRO SerieEixoTraseiro
        , FichaSeguimento.SERIE_EIXO_TRANSMISSAO SerieEixoTransmissao
        , FichaSeguimento.TIPO_TRACAO TipoTracao
        , FichaSeguimento.MUNICIPIO_DESEMBARACO MunicipioDesembaraco
        , FichaSeguimento.UF_DESEMBARACO UfDesembaraco
        , FichaSeguimento.COD_EXPORTADOR CodExportador
        , FichaSeguimento.EDICAO Edicao
        , FichaSeguimento.DTA_PRODUCAO DtaProducao
        , FichaSeguimento.ALARME Alarme
        , FichaSeguimento.IMOBILIZADOR Imobilizador
        , FichaSeguimento.RADIO Radio
        , FichaSeguimento.DETALHAMENTO_ENGENHARIA DetalhamentoEngenharia
        , FichaSeguimento.DTA_ATUALIZACAO_KM DtaAtualizacaoKm
        , FichaSeguimento.KM_ATUAL KmAtual
        , FichaSeguimento.TIPO_PERIODICO TipoPeriodico
        , FichaSeguimento.GRUPO_MANUTENCAO GrupoManutencao
        , FichaSeguimento.NFE_NUMERO_ADICAO NfeNumeroAdicao
        , FichaSeguimento.NFE_SEQ_ADICAO NfeSeqAdicao
        , FichaSeguimento.TIPO_RENAVAM TipoRenavam
        , FichaSeguimento.ESPECIE_RENAVAM EspecieRenavam
        , FichaSeguimento.MODELO_RENAVAM ModeloRenavam
        , FichaSeguimento.TIPO_USO TipoUso
        , FichaSeguimento.DTA_ULT_AGENDA_PERIODO_TROCA DtaUltAgendaPeriodoTroca
        , FichaSeguimento.EQ_CONTROLADOR EqControlador
        , FichaSeguimento.EQ_TRANSFERENCIA EqTransferencia
        , FichaSeguimento.EQ_TURBO EqTurbo
        , FichaSeguimento.EQ_POTENCIA_RPM EqPotenciaRpm
        , FichaSeguimento.EQ_BOMBA_INJETORA EqBombaInjetora
        , FichaSeguimento.EQ_SO_CPL EqSoCpl
        , FichaSeguimento.EQ_SERIE_GERADOR EqSerieGerador
        , FichaSeguimento.EQ_POTENCIA_TENSAO EqPotenciaTensao
        , FichaSeguimento.EQ_REGIME_OPERACAO EqRegimeOperacao
        , FichaSeguimento.EQ_GARANTIA EqGarantia
        , FichaSeguimento.EQ_STARTUP EqStartup
        , FichaSeguimento.EQ_FILTRO_AR EqFiltroAr
        , FichaSeguimento.EQ_FILTRO_LUBRIFICANTE EqFiltroLubrificante
        , FichaSeguimento.EQ_FILTRO_COMBUSTIVEL EqFiltroCombustivel
        , FichaSeguimento.EQ_FILTRO_DAGUA EqFiltroDagua
        , FichaSeguimento.EQ_ENTREGA_STARTUP EqEntregaStartup
        , FichaSeguimento.EQ_SERIE_MODELO EqSerieModelo
        , FichaSeguimento.EQ_MOTOR EqMotor
        , FichaSeguimento.CMKG Cmkg
        , FichaSeguimento.DTA_FIM_GARANTIA DtaFimGarantia
        , FichaSeguimento.DTA_GARANTIA_USADO DtaGarantiaUsado
        , FichaSeguimento.TIPO_TRANSMISSAO TipoTransmissao
        , FichaSeguimento.DIF_KM_REVISAO DifKmRevisao
        , FichaSeguimento.DTA_ULTIMA_REVISAO DtaUltimaRevisao
        , FichaSeguimento.QTD_MESES_ULTIMA_REVISAO QtdMesesUltimaRevisao
        , FichaSeguimento.ID_CAMBIO_ICARROS IdCambioIcarros
        , FichaSeguimento.REVISAO_ANTECIPADA RevisaoAntecipada
        , FichaSeguimento.OBS_REVISAO_ANTECIPADA ObsRevisaoAntecipada
        , FichaSeguimento.ENVIADO_DATALAKE EnviadoDatalake
        , FichaSeguimento.DTA_ENVIADO_DATALAKE DtaEnviadoDatalake
        , FichaSeguimento.RENAULT_MOTOR RenaultMotor
        , FichaSeguimento.RENAULT_OPCIONAL_REL RenaultOpcionalRel
        , FichaSeguimento.PLACA_ANTERIOR PlacaAnterior
        , FichaSeguimento.SPMC Spmc
        , FichaSeguimento.NUMERO_OPR_PSA NumeroOprPsa
        , FichaSeguimento.VEICULO_BLINDADO VeiculoBlindado
        , FichaSeguimento.VEICULO_MODIFICADO VeiculoModificado
        , FichaSeguimento.DTA_EMPLACAMENTO DtaEmplacamento
        , FichaSeguimento.BIN_VEICULO_ELETRICO BinVeiculoEletrico
        , FichaSeguimento.COR_INTERNA CorInterna
        , FichaSeguimento.CODIGO_SEMI_CLARO CodigoSemiClaro
		, FichaSeguimento.LINK_URL_CAPA LinkUrlCapa
		, FichaSeguimento.RALRETOR_PROFESSIONAL RalretorProfessional
		, FichaSeguimento.TIPO_LOG_LOC_PR TipoLogLocPr
		, FichaSeguimento.LOG_LOC_PREST LogLocPrest
		, FichaSeguimento.NUM_END_LOC_PREST NumEndLocPrest
		, FichaSeguimento.COMPL_END_LOC_PREST ComplEndLocPrest
		, FichaSeguimento.BAIRRO_LOC_PREST BairroLocPrest
		, FichaSeguimento.MUN_LOC_PREST MunLocPrest
		, FichaSeguimento.SIGLA_UF_LOC_PREST SiglaUfLocPrest
		, FichaSeguimento.CEP_END_LOC_PREST CepEndLocPrest
		, FichaSeguimento.TIPO_CRV TipoCrv
		, FichaSeguimento.COD_SEG_CRV CodSegCrv
		, FichaSeguimento.ID_RENAVE IdRenave
		, FichaSeguimento.UF_EMPLACAMENTO UfEmplacamento
		, FichaSeguimento.VAL_DOCUMENTACAO ValDocumentacao
		, FichaSeguimento.VEI_INACABADO VeiInacabado
		, FichaSeguimento.COD_EAN_GTIN CodEanGtin
		, FichaSeguimento.COD_EAN_TRIB_GTIN CodEanTribGtin
		, FichaSeguimento.DTA_ENVIO_SCANIA DtaEnvioScania
		, FichaSeguimento.SCA_TIPO_PRODUTO ScaTipoProduto
		, FichaSeguimento.FAMILIA_VEICULO_RENNOTIA FamiliaVeiculoRennotia
		, FichaSeguimento.SERIE_VEICULO_RENNOTIA SerieVeiculoRennotia
		, FichaSeguimento.MODELO_VEICULO_RENNOTIA ModeloVeiculoRennotia
		, FichaSeguimento.COR_VEICULO_RENNOTIA CorVeiculoRennotia
 FROM OFI_FICHA_SEGUIMENTO FichaSeguimento  WHERE FichaSeguimento.Placa = :placa ";
            // The plate filter is the only condition, so the result depends on how Obter handles a
            // plate shared by more than one record.
            return DbContext.Obter<DataModel.Oficina.OfiFichaSeguimento>(sql, new { placa }, transaction);
        }

        /// <summary>
        /// Reports whether both EAN/GTIN codes are already stored for the chassi.
        /// </summary>
        public bool VerificaGeraEANGTIN(string chassi)
        {
            string sql = @"select OFS.COD_EAN_GTIN CodEanGtin, OFS.COD_EAN_TRIB_GTIN CodEanTribGtin
                     from OFI_FICHA_SEGUIMENTO OFS
                    where OFS.CHASSI = :chassi ";

            VerificaGeraEANGTINModel result = DbContext.Obter<VerificaGeraEANGTINModel>(sql, new { @chassi = chassi });

            // Returns true only when the row exists and both codes are non-empty. For example,
            // CodEanGtin "789" with an empty CodEanTribGtin gives false, and a missing chassi also
            // gives false.
            if (result != null && !string.IsNullOrEmpty(result.CodEanGtin) && !string.IsNullOrEmpty(result.CodEanTribGtin))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// In an SQL UPDATE every right-hand side sees the values from before the row changed. So
        /// with a stored KM_MEDIA of 1200 and kmMedia 1500, KM_MEDIA_ANTERIOR becomes 1200 and
        /// KM_MEDIA becomes 1500.
        /// </summary>
        public void AtualizarKmMedia(string chassi, long kmMedia, IDbTransaction transaction = null)
        {
            string sql = @"update OFI_FICHA_SEGUIMENTO 
                           set KM_MEDIA_ANTERIOR = KM_MEDIA, KM_MEDIA = :kmMedia
                         where CHASSI = :chassi";

            DbContext.Execute(sql, new { kmMedia, chassi }, transaction);
        }

        /// <summary>
        /// Overwrites the delivery date of every row with this chassi, optionally inside the
        /// caller's transaction.
        /// </summary>
        public void AtualizarDataEntrega(string chassi, DateTime dataEntrega, IDbTransaction transaction = null)
        {
            string sqlAtualizaDataEntrega = @"UPDATE OFI_FICHA_SEGUIMENTO 
                               SET DTA_ENTREGA = :dataEntrega
                             WHERE CHASSI = :chassi";

            DbContext.Execute(sqlAtualizaDataEntrega, new { dataEntrega, chassi }, transaction);
        }

        /// <summary>
        /// Unlike AlterarRevendaFichaSeguimento, this filters only by chassi and writes no change
        /// log. The dealer is replaced whatever company or dealer the row had.
        /// </summary>
        public void AlteraRevendaFichaSeguimento(int revenda, string chassi, IDbTransaction transaction = null)
        {
            DbContext.Execute(@"update OFI_FICHA_SEGUIMENTO set REVENDA = :revenda
                                 where CHASSI = :chassi", new { revenda, chassi }, transaction);
        }

        /// <summary>
        /// Returns basic vehicle data plus a "Baumuster" code cut from the chassi. The SQL function
        /// is chosen to fit the database in use.
        /// </summary>
        public DadosVeiculoBaumusterRennotia ObtemDadosVeiculoBaumusterRENNOTIA(string chassi)
        {
            var substring = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";

            // Both SUBSTR and SUBSTRING count from 1 here, taking six characters from position 4.
            // For example, chassi "ABCDEFGHIJK" gives "DEFGHI".
            var queryNaturalFunction = substring == "ORACLE" ? "SUBSTR(OFS.CHASSI, 4, 6) " : "SUBSTRING(OFS.CHASSI, 4, 6)";

            // The LEFT JOIN keeps the vehicle even when its model has no VEI_MODELO row for that
            // company; DesModelo then comes back null.
            var query = @"SELECT
	                        OFS.PLACA Placa,
	                        OFS.MODELO Modelo,
	                        OFS.ANO_FABRICACAO AnoFabricacao,
	                        OFS.ANO_MODELO AnoModelo,
                            OFS.CHASSI Chassi,
                            " + queryNaturalFunction + @" Baumuster,
	                        VM.DES_MODELO DesModelo
                        FROM
	                        OFI_FICHA_SEGUIMENTO OFS
                        LEFT JOIN VEI_MODELO VM ON
	                        (VM.EMPRESA = OFS.EMPRESA
		                        AND VM.MODELO = OFS.MODELO)
                        WHERE
	                        OFS.CHASSI = :chassi";


            return DbContext.Obter<DadosVeiculoBaumusterRennotia>(query, new { chassi });
        }
        /// <summary>
        /// Returns the single SCA_DES_SERIE value for the company and chassi. Unlike most lookups
        /// in this class, it is filtered by company as well.
        /// </summary>
        public string ObterScaDesSerie(int empresa, string chassi)
        {
            var query = "Select SCA_DES_SERIE From OFI_FICHA_SEGUIMENTO Where EMPRESA = :empresa AND CHASSI = :chassi ";
            return DbContext.ObterScalar<string>(query, new { empresa, chassi });
        }

        /// <summary>
        /// Finds the tracking record through a service order. The order number leads to its service
        /// contact, and the contact's chassi leads to the tracking record. pFiltro supplies the
        /// Empresa, Revenda and NroOs bind values.
        /// </summary>
        public BuscaFichaSeguimentoNroOSResponseModel BuscaFichaSeguimentoNroOS(BuscaFichaSeguimentoNroOSRequestModel pFiltro, IDbTransaction transaction = null)
        {
            // Validation runs first, so a zero key field is rejected with 412 before any query is
            // sent.
            ValidationFichaSeguimento(new ValidationFichaSeguimentoRequestModel()
            {
                NroOs = pFiltro.NroOs,
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda
            });

            // SELECT * returns columns from all three tables. Only those whose names match
            // properties of the response model are filled in.
            string sql = @"SELECT * 
                            FROM OFI_ORDEM_SERVICO OS
	                            ,OFI_ATENDIMENTO ATE
	                            ,OFI_FICHA_SEGUIMENTO FIC
                            WHERE OS.EMPRESA = :Empresa
	                            AND OS.REVENDA = :Revenda
	                            AND OS.NRO_OS = :NroOs
	                            AND ATE.EMPRESA = OS.EMPRESA
	                            AND ATE.REVENDA = OS.REVENDA
	                            AND ATE.CONTATO = OS.CONTATO
	                            AND FIC.CHASSI = ATE.CHASSI";
            return DbContext.Obter<BuscaFichaSeguimentoNroOSResponseModel>(sql, pFiltro, transaction);
        }

        /// <summary>
        /// Checks company, dealer and order number in that order and throws on the first one equal
        /// to zero, using the matching message field. Negative values are not rejected.
        /// </summary>
        private static void ValidationFichaSeguimento(ValidationFichaSeguimentoRequestModel pFiltro)
        {
            if (pFiltro.Empresa == 0)
            {
                throw new ExceptionManager.BeltaroException(strEmpresa, null, 412);
            }
            if (pFiltro.Revenda == 0)
            {
                throw new ExceptionManager.BeltaroException(strRevenda, null, 412);
            }
            if (pFiltro.NroOs == 0)
            {
                throw new ExceptionManager.BeltaroException(strNroOS, null, 412);
            }
        }
    }
}
