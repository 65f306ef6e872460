/*
 * Builds and runs the seller-agenda contact search. ObterPesquisaContatosAgendados first checks
 * that at least one filter is set, or that the caller confirmed an unfiltered run. It then asks
 * SqlPesquisaContatos for one large SELECT over CAC_CONTATO and passes that text, together with
 * the same parameter object, to DbContext.ObterLista. SqlPesquisaContatos builds the text from the
 * correlated subqueries in the Colunas region and from column builders that switch syntax on
 * DbContext.IsOracle, then appends conditions through the AplicarFiltro helpers in a fixed order.
 * Several helpers write lists and dates onto the parameter object that the :Name placeholders
 * refer to, so the SQL has to be built before the query runs. Two more public methods start a
 * telephony check and block or unblock a contact.
 */
namespace MelveLin.Application.CRM.Modulo.AgendaVendedor
{
    using MelveLin.CRM.Modulo;
    using MelveLin.DTO.Models.CRM;
    using MelveLin.ExceptionManager;
    using MelveLin.Pecas.Modulos;
    using MelveLin.Utils.CNPComponentes;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Text;

    public class ContatosAgendadosModulo : AgendaVendedorModulo
    {
        /// <summary>
        /// Sentinel value for EncaminhadoVendedor. When the request carries this value, or no value
        /// at all, AplicarFiltroTipoUsuario adds no user condition, so contacts of every user are
        /// listed.
        /// </summary>
        private const int TODOS_VENDEDORES = -1;

        /// <summary>
        /// Read by ObterSqlFrete, which asks it for two parameters each time the query text is
        /// built for a company and store.
        /// </summary>
        private readonly PecParametroModulo _pecParametroModulo = new PecParametroModulo();

        #region Colunas
        /// <summary>
        /// Scalar subquery for the client's birth date from the natural-person record. A client
        /// with no FAT_PESSOA_FISICA row, such as a legal entity, gets NULL.
        /// </summary>
        private const string ColunaDtaNascimento = "(SELECT FPF.DTA_NASCIMENTO FROM FAT_PESSOA_FISICA FPF WHERE FC.CLIENTE = FPF.CLIENTE)";

        /// <summary>
        /// Fallback for the Proposta column when the contact has no joined VEI_PROPOSTA row. It
        /// takes the highest proposal in VEI_AGENDA_ENTREGA whose expected delivery date equals the
        /// contact date. It counts only deliveries whose vehicle's highest proposal contact number
        /// (MAX of VEI_PROPOSTA.CONTATO for that vehicle) equals this contact's CONTATO_ORIGEM.
        /// When nothing matches, Proposta stays NULL.
        /// </summary>
        private const string CondicionalColunaProposta =
            @"  (SELECT MAX(VAE.PROPOSTA)
             FROM VEI_AGENDA_ENTREGA VAE
             WHERE CC.EMPRESA = VAE.EMPRESA
               AND CC.REVENDA = VAE.REVENDA
               AND CC.DTA_CONTATO = VAE.DTA_ENTREGA_PREVISTA
               AND CC.CONTATO_ORIGEM =
                   (SELECT MAX(VP2.CONTATO)
                    FROM VEI_PROPOSTA VP2
                    WHERE VP2.EMPRESA = VAE.EMPRESA
                      AND VP2.REVENDA = VAE.REVENDA
                      AND VP2.VEICULO = VAE.VEICULO))";

        /// <summary>
        /// Realized sales, computed only for legal-entity clients (FISJUR 'J'). It sums item value
        /// minus discount over the client's movements in departments with IDENTIFICACAO 'B' whose
        /// entry/exit date lies between :DtaAtualPrimeiroDia and :DtaAtualUltimoDia. A movement is
        /// left out when another movement of the same company and store names its FATOPERACAO as
        /// FATOPERACAO_ORIGINAL. Other clients get 0. A 'J' client without matching movements gets
        /// NULL, which the callers wrap in COALESCE.
        /// </summary>
        private const string CondicionalVendaRealizada =
            @"  CASE
                WHEN FC.FISJUR = 'J'
                    THEN (SELECT SUM(FMI.VAL_TOTAL_REAL_ITEM - COALESCE(FMI.VAL_DESCONTO, 0))
                          FROM FAT_MOVIMENTO_CAPA FMC,
                               FAT_MOVIMENTO_ITEM FMI,
                               GER_DEPARTAMENTO GDE
                          WHERE FMC.CLIENTE = CC.CLIENTE
                            AND GDE.EMPRESA = FMC.EMPRESA
                            AND GDE.REVENDA = FMC.REVENDA
                            AND GDE.DEPARTAMENTO = FMC.DEPARTAMENTO
                            AND FMC.EMPRESA = FMI.EMPRESA
                            AND FMC.REVENDA = FMI.REVENDA
                            AND FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL
                            AND FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL
                            AND FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO
                            AND FMC.CONTADOR = FMI.CONTADOR
                            AND FMC.DTA_ENTRADA_SAIDA BETWEEN :DtaAtualPrimeiroDia and :DtaAtualUltimoDia
                            AND GDE.IDENTIFICACAO = 'B'
                            AND NOT EXISTS (SELECT 1
                                            FROM FAT_MOVIMENTO_CAPA FMC1
                                            WHERE FMC1.EMPRESA = FMC.EMPRESA
                                              AND FMC1.REVENDA = FMC.REVENDA
                                              AND FMC1.FATOPERACAO_ORIGINAL = FMC.FATOPERACAO))
                ELSE 0
            END";

        /// <summary>
        /// Sales objective from the legal-entity record. It is NULL for clients without such a
        /// record, which is why both ValObjetivo and ValVendaRealizar wrap it in COALESCE.
        /// </summary>
        private const string ColunaValObjetivoVenda = @" (SELECT VAL_OBJETIVO_VENDA FROM FAT_PESSOA_JURIDICA WHERE CLIENTE = FC.CLIENTE)";

        /// <summary>
        /// Package of the contact's newest interest, meaning the CAC_INTERESSE row with the highest
        /// INTERESSE number for this contact. The model, year, chassis and model-description
        /// constants around it use the same MAX(INTERESSE) selection, so all interest columns on a
        /// result row describe the same interest.
        /// </summary>
        private const string ColunaPacote =
            @"  (SELECT CIN.PACOTE
             FROM CAC_INTERESSE CIN
             WHERE CIN.EMPRESA = CC.EMPRESA AND CIN.REVENDA = CC.REVENDA AND CIN.CONTATO = CC.CONTATO
               AND CIN.INTERESSE = (SELECT MAX(INTERESSE)
                                    FROM CAC_INTERESSE
                                    WHERE EMPRESA = CC.EMPRESA
                                      AND REVENDA = CC.REVENDA
                                      AND CONTATO = CC.CONTATO))";

        /// <summary>
        /// Joins VEI_MODELO within the interest's company. If the model has no VEI_MODELO row,
        /// DesModeloInteresse is NULL even when ModeloInteresse is filled.
        /// </summary>
        private const string ColunaDesModeloInteresse =
            @"(  SELECT VMO.DES_MODELO
             FROM CAC_INTERESSE CIN,
                  VEI_MODELO VMO
             WHERE VMO.EMPRESA = CIN.EMPRESA
               AND VMO.MODELO = CIN.MODELO
               AND CIN.EMPRESA = CC.EMPRESA AND CIN.REVENDA = CC.REVENDA AND CIN.CONTATO = CC.CONTATO
               AND CIN.INTERESSE = (SELECT MAX(INTERESSE)
                                    FROM CAC_INTERESSE
                                    WHERE EMPRESA = CC.EMPRESA
                                      AND REVENDA = CC.REVENDA
                                      AND CONTATO = CC.CONTATO))";

        private const string ColunaModeloInteresse =
            @"(  SELECT CIN.MODELO
             FROM CAC_INTERESSE CIN
             WHERE CIN.EMPRESA = CC.EMPRESA AND CIN.REVENDA = CC.REVENDA AND CIN.CONTATO = CC.CONTATO
               AND CIN.INTERESSE = (SELECT MAX(INTERESSE)
                                    FROM CAC_INTERESSE
                                    WHERE EMPRESA = CC.EMPRESA
                                      AND REVENDA = CC.REVENDA
                                      AND CONTATO = CC.CONTATO))";

        private const string ColunaAnoModeloInteresse =
            @"( SELECT CIN.ANO
             FROM CAC_INTERESSE CIN
             WHERE CIN.EMPRESA = CC.EMPRESA AND CIN.REVENDA = CC.REVENDA AND CIN.CONTATO = CC.CONTATO
               AND CIN.INTERESSE = (SELECT MAX(INTERESSE)
                                    FROM CAC_INTERESSE
                                    WHERE EMPRESA = CC.EMPRESA
                                      AND REVENDA = CC.REVENDA
                                      AND CONTATO = CC.CONTATO))";

        /// <summary>
        /// Chassis of the newest interest. It is independent of the chassis reached through the OFS
        /// join that feeds the vehicle and plate columns, so the two can differ on the same row.
        /// </summary>
        private const string ColunaVeiculoInteresse =
            @"(  SELECT CIN.CHASSI
             FROM CAC_INTERESSE CIN
             WHERE CIN.EMPRESA = CC.EMPRESA AND CIN.REVENDA = CC.REVENDA AND CIN.CONTATO = CC.CONTATO
               AND CIN.INTERESSE = (SELECT MAX(INTERESSE)
                                    FROM CAC_INTERESSE
                                    WHERE EMPRESA = CC.EMPRESA
                                      AND REVENDA = CC.REVENDA
                                      AND CONTATO = CC.CONTATO))";

        /// <summary>
        /// Latest closing date of an OS with SITUACAO_OS 9, for the chassis of the joined follow-up
        /// sheet OFS, counting only atendimentos in departments with IDENTIFICACAO 'O'. Its text is
        /// the first branch of ObterSqlDtaUltimaPassagem.
        /// </summary>
        private const string SqlChassiNaoNullo =
            @"( SELECT MAX(OS.DTA_ENCERRAMENTO)
             FROM OFI_ORDEM_SERVICO OS,
                  OFI_ATENDIMENTO ATE,
                  GER_DEPARTAMENTO DEP
             WHERE ATE.CHASSI = OFS.CHASSI
               AND ATE.EMPRESA = OS.EMPRESA
               AND ATE.REVENDA = OS.REVENDA
               AND ATE.CONTATO = OS.CONTATO
               AND ATE.EMPRESA = DEP.EMPRESA
               AND ATE.REVENDA = DEP.REVENDA
               AND ATE.DEPARTAMENTO = DEP.DEPARTAMENTO
               AND OS.SITUACAO_OS = 9
               AND DEP.IDENTIFICACAO = 'O')";

        /// <summary>
        /// Latest acquisition date among the client's records flagged PROPRIETARIO_ATUAL 'S'. It is
        /// NULL when the client has no such record, and that NULL test selects the second branch in
        /// every vehicle CASE expression of this class.
        /// </summary>
        private const string SqlProprietarioAtual =
            @"(  SELECT MAX(OFP1.DTA_AQUISICAO)
             FROM OFI_FICHA_PROPRIETARIO OFP1
             WHERE OFP1.CLIENTE = CC.CLIENTE
               AND OFP1.PROPRIETARIO_ATUAL = 'S')";

        /// <summary>
        /// Same closing-date lookup, but for the highest chassis among all of the client's owner
        /// records, whether or not they are flagged as current owner.
        /// </summary>
        private const string SqlDtaEncerramento =
            @"(  SELECT MAX(OS.DTA_ENCERRAMENTO)
             FROM OFI_ORDEM_SERVICO OS,
                  OFI_ATENDIMENTO ATE,
                  GER_DEPARTAMENTO DEP
             WHERE ATE.EMPRESA = OS.EMPRESA
               AND ATE.REVENDA = OS.REVENDA
               AND ATE.CONTATO = OS.CONTATO
               AND ATE.EMPRESA = DEP.EMPRESA
               AND ATE.REVENDA = DEP.REVENDA
               AND ATE.DEPARTAMENTO = DEP.DEPARTAMENTO
               AND OS.SITUACAO_OS = 9
               AND DEP.IDENTIFICACAO = 'O'
               AND ATE.CHASSI = (SELECT MAX(OFP.CHASSI)
                                 FROM OFI_FICHA_PROPRIETARIO OFP
                                 WHERE OFP.CLIENTE = CC.CLIENTE))";

        /// <summary>
        /// Same closing-date lookup, limited to the highest chassis among owner records whose
        /// acquisition date equals the client's latest current-owner acquisition date.
        /// </summary>
        private const string SqlChassiNullo =
            @"(  SELECT MAX(OS.DTA_ENCERRAMENTO)
             FROM OFI_ORDEM_SERVICO OS,
                  OFI_ATENDIMENTO ATE,
                  GER_DEPARTAMENTO DEP
             WHERE ATE.EMPRESA = OS.EMPRESA
               AND ATE.REVENDA = OS.REVENDA
               AND ATE.CONTATO = OS.CONTATO
               AND ATE.EMPRESA = DEP.EMPRESA
               AND ATE.REVENDA = DEP.REVENDA
               AND ATE.DEPARTAMENTO = DEP.DEPARTAMENTO
               AND OS.SITUACAO_OS = 9
               AND DEP.IDENTIFICACAO = 'O'
               AND ATE.CHASSI = (SELECT MAX(OFP.CHASSI)
                                 FROM OFI_FICHA_PROPRIETARIO OFP
                                 WHERE OFP.CLIENTE = CC.CLIENTE
                                   AND OFP.DTA_AQUISICAO = (SELECT MAX(OFP1.DTA_AQUISICAO)
                                                            FROM OFI_FICHA_PROPRIETARIO OFP1
                                                            WHERE OFP1.CLIENTE = CC.CLIENTE
                                                              AND OFP1.PROPRIETARIO_ATUAL = 'S')))";

        /// <summary>
        /// Last workshop visit, chosen in three steps that the vehicle columns
        /// (ObterColunaUltimaKm, ObterColunaPlacaOk and the others) also follow. If the OFS join
        /// found the contact's chassis, that chassis is used. Otherwise, if the client has no
        /// current-owner record, the highest chassis of any owner record is used. Otherwise the
        /// highest chassis acquired on the latest current-owner acquisition date is used. Example:
        /// with no OFS row and current-owner records on days D1 &lt; D2, where chassis A was
        /// acquired on D2, the ELSE branch reads A's closed OS.
        /// </summary>
        private const string ObterSqlDtaUltimaPassagem =
            @" CASE
                WHEN OFS.CHASSI IS NOT NULL
                    THEN ( SELECT MAX(OS.DTA_ENCERRAMENTO)
             FROM OFI_ORDEM_SERVICO OS,
                  OFI_ATENDIMENTO ATE,
                  GER_DEPARTAMENTO DEP
             WHERE ATE.CHASSI = OFS.CHASSI
               AND ATE.EMPRESA = OS.EMPRESA
               AND ATE.REVENDA = OS.REVENDA
               AND ATE.CONTATO = OS.CONTATO
               AND ATE.EMPRESA = DEP.EMPRESA
               AND ATE.REVENDA = DEP.REVENDA
               AND ATE.DEPARTAMENTO = DEP.DEPARTAMENTO
               AND OS.SITUACAO_OS = 9
               AND DEP.IDENTIFICACAO = 'O')
                WHEN (  SELECT MAX(OFP1.DTA_AQUISICAO)
             FROM OFI_FICHA_PROPRIETARIO OFP1
             WHERE OFP1.CLIENTE = CC.CLIENTE
               AND OFP1.PROPRIETARIO_ATUAL = 'S') IS NULL
                    THEN (  SELECT MAX(OS.DTA_ENCERRAMENTO)
             FROM OFI_ORDEM_SERVICO OS,
                  OFI_ATENDIMENTO ATE,
                  GER_DEPARTAMENTO DEP
             WHERE ATE.EMPRESA = OS.EMPRESA
               AND ATE.REVENDA = OS.REVENDA
               AND ATE.CONTATO = OS.CONTATO
               AND ATE.EMPRESA = DEP.EMPRESA
               AND ATE.REVENDA = DEP.REVENDA
               AND ATE.DEPARTAMENTO = DEP.DEPARTAMENTO
               AND OS.SITUACAO_OS = 9
               AND DEP.IDENTIFICACAO = 'O'
               AND ATE.CHASSI = (SELECT MAX(OFP.CHASSI)
                                 FROM OFI_FICHA_PROPRIETARIO OFP
                                 WHERE OFP.CLIENTE = CC.CLIENTE))
                ELSE (  SELECT MAX(OS.DTA_ENCERRAMENTO)
             FROM OFI_ORDEM_SERVICO OS,
                  OFI_ATENDIMENTO ATE,
                  GER_DEPARTAMENTO DEP
             WHERE ATE.EMPRESA = OS.EMPRESA
               AND ATE.REVENDA = OS.REVENDA
               AND ATE.CONTATO = OS.CONTATO
               AND ATE.EMPRESA = DEP.EMPRESA
               AND ATE.REVENDA = DEP.REVENDA
               AND ATE.DEPARTAMENTO = DEP.DEPARTAMENTO
               AND OS.SITUACAO_OS = 9
               AND DEP.IDENTIFICACAO = 'O'
               AND ATE.CHASSI = (SELECT MAX(OFP.CHASSI)
                                 FROM OFI_FICHA_PROPRIETARIO OFP
                                 WHERE OFP.CLIENTE = CC.CLIENTE
                                   AND OFP.DTA_AQUISICAO = (SELECT MAX(OFP1.DTA_AQUISICAO)
                                                            FROM OFI_FICHA_PROPRIETARIO OFP1
                                                            WHERE OFP1.CLIENTE = CC.CLIENTE
                                                              AND OFP1.PROPRIETARIO_ATUAL = 'S')))
            END";

        private const string SqlMaxDtaAquisicaoProprietarioAtual =
            @"(  SELECT max(OFP1.DTA_AQUISICAO)
             FROM OFI_FICHA_PROPRIETARIO OFP1
             WHERE OFP1.CLIENTE = CC.CLIENTE
               AND OFP1.PROPRIETARIO_ATUAL = 'S')";

        private const string ColunaChassi1 =
            @"(  SELECT CHASSI
             FROM OFI_ATENDIMENTO
             WHERE EMPRESA = CC.EMPRESA
               AND REVENDA = CC.REVENDA
               AND CONTATO = CC.CONTATO)";

        /// <summary>
        /// Turns the highest closing chance across all interests of the contact into a label.
        /// Example: interests with 1 and 2 give MAX 2, so the label is 'Quente'. A contact without
        /// interests, or with a maximum outside 0 to 3, gets NULL.
        /// </summary>
        private const string ColunaMaiorPossibilidadeFechar =
            @"( SELECT CASE
                      WHEN MAX(POSSIBILIDADE_FECHAR) = 0
                          THEN 'Frio'
                      WHEN MAX(POSSIBILIDADE_FECHAR) = 1
                          THEN 'Morno'
                      WHEN MAX(POSSIBILIDADE_FECHAR) = 2
                          THEN 'Quente'
                      WHEN MAX(POSSIBILIDADE_FECHAR) = 3
                          THEN 'Super-Quente'
                   END
             FROM CAC_INTERESSE
             WHERE EMPRESA = CC.EMPRESA
               AND REVENDA = CC.REVENDA
               AND CONTATO = CC.CONTATO)";

        /// <summary>
        /// Gives 'S' when at least one providence of the contact is flagged as a complaint, and
        /// NULL otherwise. DISTINCT collapses several flagged providences into one row so the
        /// scalar subquery yields a single value.
        /// </summary>
        private const string ColunaReclamacao =
            @"(  SELECT DISTINCT RECLAMACAO
             FROM CAC_PROVIDENCIA
             WHERE EMPRESA = CC.EMPRESA
               AND REVENDA = CC.REVENDA
               AND CONTATO = CC.CONTATO
               AND RECLAMACAO = 'S')";

        /// <summary>
        /// Description of the contact's highest-numbered providence. The outer MAX only wraps the
        /// one matching row in an aggregate.
        /// </summary>
        private const string ColunaDesReagendamento =
            @"(  SELECT MAX(DES_PROVIDENCIA)
             FROM CAC_PROVIDENCIA
             WHERE EMPRESA = CC.EMPRESA
               AND REVENDA = CC.REVENDA
               AND CONTATO = CC.CONTATO
               AND PROVIDENCIA = (SELECT MAX(PROVIDENCIA)
                                  FROM CAC_PROVIDENCIA
                                  WHERE EMPRESA = CC.EMPRESA
                                    AND REVENDA = CC.REVENDA
                                    AND CONTATO = CC.CONTATO))";

        /// <summary>
        /// Earliest planned test-drive date across all interests of the contact. DataTesteDriveRea
        /// and DtaFechamentoVenda below also take the MIN over all interests, unlike the interest
        /// columns above, which read only the newest interest.
        /// </summary>
        private const string ColunaDataTesteDrive =
            @"(  SELECT MIN(DTA_TESTE_DRIVE)
             FROM CAC_INTERESSE
             WHERE EMPRESA = CC.EMPRESA
               AND REVENDA = CC.REVENDA
               AND CONTATO = CC.CONTATO)";

        private const string ColunaDataTesteDriveRea =
            @"(SELECT MIN(DTA_TEST_DRIVE_REA)
           FROM CAC_INTERESSE
           WHERE EMPRESA = CC.EMPRESA
             AND REVENDA = CC.REVENDA
             AND CONTATO = CC.CONTATO)";

        private const string ColunaDtaFechamentoVenda =
            @"(  SELECT MIN(DTA_FECHAMENTO)
             FROM CAC_INTERESSE
             WHERE EMPRESA = CC.EMPRESA
               AND REVENDA = CC.REVENDA
               AND CONTATO = CC.CONTATO)";

        /// <summary>
        /// NroProvidencias counts every providence of the contact. NroTentativa below counts only
        /// those with TENTATIVA_VALIDA 'N', so NroTentativa never exceeds NroProvidencias. A
        /// contact with no providences gets 0 in both.
        /// </summary>
        private const string ColunaNroProvidencias =
            @"(  SELECT COUNT(PROVIDENCIA)
             FROM CAC_PROVIDENCIA
             WHERE EMPRESA = CC.EMPRESA
               AND REVENDA = CC.REVENDA
               AND CONTATO = CC.CONTATO)";

        private const string ColunaNroTentativa =
            @"(SELECT COUNT(PROVIDENCIA)
           FROM CAC_PROVIDENCIA
           WHERE EMPRESA = CC.EMPRESA
             AND REVENDA = CC.REVENDA
             AND CONTATO = CC.CONTATO
             AND TENTATIVA_VALIDA = 'N')";

        /// <summary>
        /// Date of the client's previous contact in the same company and store: the latest
        /// DTA_CONTATO among contacts with a lower CONTATO number. It is NULL for the client's
        /// first contact there.
        /// </summary>
        private const string ColunaDtaUltimoContato =
            @"(  SELECT MAX(DTA_CONTATO)
             FROM CAC_CONTATO
             WHERE EMPRESA = CC.EMPRESA
               AND REVENDA = CC.REVENDA
               AND CLIENTE = CC.CLIENTE
               AND CONTATO < CC.CONTATO)";

        /// <summary>
        /// Receptiveness of the newest providence that has one. The inner MAX skips providences
        /// recorded without receptiveness, so a later blank entry does not hide an earlier value.
        /// </summary>
        private const string ColunaReceptividade =
            @"(  SELECT RECEPTIVIDADE
             FROM CAC_PROVIDENCIA
             WHERE EMPRESA = CC.EMPRESA
               AND REVENDA = CC.REVENDA
               AND CONTATO = CC.CONTATO
               AND PROVIDENCIA = (SELECT MAX(PROVIDENCIA)
                                  FROM CAC_PROVIDENCIA
                                  WHERE EMPRESA = CC.EMPRESA
                                    AND REVENDA = CC.REVENDA
                                    AND CONTATO = CC.CONTATO
                                    AND RECEPTIVIDADE IS NOT NULL))";

        /// <summary>
        /// Looks at the client's immediately preceding contact (the highest CONTATO below the
        /// current one) and returns the lowest RECEPTIVIDADE among that contact's providences. It
        /// is NULL when there is no earlier contact.
        /// </summary>
        private const string ColunaUltimaReceptividade =
            @"(  SELECT MIN(RECEPTIVIDADE)
             FROM CAC_PROVIDENCIA
             WHERE EMPRESA = CC.EMPRESA
               AND REVENDA = CC.REVENDA
               AND CONTATO = (SELECT MAX(CONTATO)
                              FROM CAC_CONTATO
                              WHERE EMPRESA = CC.EMPRESA
                                AND REVENDA = CC.REVENDA
                                AND CONTATO < CC.CONTATO
                                AND CLIENTE = CC.CLIENTE))";

        private const string ColunaDtaUltimaProvidencia =
            @"(  SELECT MAX(DTA_PROVIDENCIA)
             FROM CAC_PROVIDENCIA
             WHERE EMPRESA = CC.EMPRESA
               AND REVENDA = CC.REVENDA
               AND CONTATO = CC.CONTATO)";

        /// <summary>
        /// Number of vehicles for which the client is flagged as current owner. It is 0, not NULL,
        /// when there are none, because COUNT over no rows gives 0.
        /// </summary>
        private const string ColunaQtdCarros =
            @"(  SELECT COUNT(CHASSI)
             FROM OFI_FICHA_PROPRIETARIO
             WHERE CLIENTE = FC.CLIENTE
               AND PROPRIETARIO_ATUAL = 'S')";

        /// <summary>
        /// Highest login among users who recorded a providence on this contact and whose
        /// FAT_VENDEDOR record in the same company and store has FUNCAO 'O'. It is NULL when no
        /// such user took part.
        /// </summary>
        private const string ColunaOperador =
            @"(  SELECT MAX(GUS.LOGIN)
             FROM CAC_PROVIDENCIA CPR,
                  FAT_VENDEDOR FVE,
                  GER_USUARIO GUS
             WHERE CPR.EMPRESA = CC.EMPRESA
               AND CPR.REVENDA = CC.REVENDA
               AND CPR.CONTATO = CC.CONTATO
               AND FVE.EMPRESA = CPR.EMPRESA
               AND FVE.REVENDA = CPR.REVENDA
               AND FVE.USUARIO = CPR.USUARIO
               AND FVE.FUNCAO = 'O'
               AND GUS.USUARIO = FVE.USUARIO)";

        /// <summary>
        /// Lookup of the description for the contact's status code. The description lookups that
        /// follow work the same way and return NULL when the contact's code is empty or has no
        /// matching row. The sub-type lookup needs both type and sub-type to match.
        /// </summary>
        private const string ColunaDesStatusContato =
            @"(SELECT DES_STATUS_CONTATO
           FROM CAC_STATUS_CONTATO
           WHERE EMPRESA = CC.EMPRESA
             AND STATUS_CONTATO = CC.STATUS_CONTATO)";

        private const string ColunaDesCanalAcesso =
            @"(SELECT DES_CANAL_ACESSO
           FROM CAC_CANAL_ACESSO
           WHERE EMPRESA = CC.EMPRESA
             AND CANAL_ACESSO = CC.CANAL_ACESSO)";

        private const string ColunaDesTipoTrafego =
            @"(  SELECT DES_TIPO_TRAFEGO
             FROM CAC_TIPO_TRAFEGO
             WHERE EMPRESA = CC.EMPRESA
               AND TIPO_TRAFEGO = CC.TIPO_TRAFEGO)";

        private const string ColunaDesTipoContato =
            @"(  SELECT DES_TIPO_CONTATO
             FROM CAC_TIPO_CONTATO
             WHERE EMPRESA = CC.EMPRESA
               AND TIPO_CONTATO = CC.TIPO_CONTATO)";

        private const string ColunaDesSubTipoContato =
            @"(  SELECT DES_SUB_TIPO_CONTATO
             FROM CAC_SUB_TIPO_CONTATO
             WHERE EMPRESA = CC.EMPRESA
               AND TIPO_CONTATO = CC.TIPO_CONTATO
               AND SUB_TIPO_CONTATO = CC.SUB_TIPO_CONTATO)";

        private const string ColunaDesOrigemTrafego =
            @"( SELECT COT.DES_ORIGEM_TRAFEGO   
            FROM CAC_ORIGEM_TRAFEGO COT     
            WHERE COT.EMPRESA = CC.EMPRESA  
                AND COT.ORIGEM_TRAFEGO = CC.ORIGEM_TRAFEGO)";
        #endregion

        #region Métodos Públicos
        /// <summary>
        /// Runs the seller-agenda contact search. The unfiltered-run guard comes first, so the
        /// heavy query is never built or executed without confirmation. Only after that does
        /// SqlPesquisaContatos fill the derived properties on parametros that the query binds.
        /// </summary>
        public AgendaVendedorContatosAgendadosResult ObterPesquisaContatosAgendados(AgendaVendedorContatosAgendadosPesquisaModel parametros)
        {
            // True only when nothing narrows the search: no chosen seller and no origin,
            // user-type, situation, date-type, name, phone, fleet, closing-chance, vehicle,
            // contact-type, store, campaign, status, department, team-scope or visit flag. The
            // contact period counts as a filter only when PeriodoContato is set and both
            // PeriodoContatoInicial and PeriodoContatoFinal are present.
            bool AvisoConfirmacaoDesempenho()
            {
                return
                    !parametros.EncaminhadoVendedor.HasValue &&
                    !parametros.OrigemManual &&
                    !parametros.OrigemOficina &&
                    !parametros.OrigemPecas &&
                    !parametros.TipoUsuarioEncaminhado &&
                    !parametros.TipoUsuarioAbriu &&
                    !parametros.TipoUsuarioParticipante &&
                    !parametros.OrigemManual &&
                    !parametros.OrigemOficina &&
                    !parametros.OrigemPecas &&
                    !parametros.OrigemVeiculos &&
                    !parametros.OrigemTelefone &&
                    !parametros.OrigemRevisao &&
                    !parametros.OrigemSeguro &&
                    !parametros.OrigemConsorcio &&
                    !parametros.OrigemAtualizacaoKm &&
                    (!parametros.PeriodoContato || (!parametros.PeriodoContatoInicial.HasValue || !parametros.PeriodoContatoFinal.HasValue)) &&
                    !parametros.SituacaoAberto &&
                    !parametros.SituacaoFechado &&
                    !parametros.SituacaoSuspenso &&
                    !parametros.DtaSelecionadasContatoInicial &&
                    !parametros.DtaSelecionadasAgendaOficina &&
                    !parametros.DtaSelecionadasProximoContato &&
                    !parametros.DtaSelecionadasProvidencia &&
                    !parametros.DtaSelecionadasTestDrive &&
                    !parametros.DtaSelecionadasContato &&
                    !parametros.DtaSelecionadasFechamento &&
                    !parametros.DtaPrevisaoCompraInicial.HasValue &&
                    !parametros.DtaPrevisaoCompraFinal.HasValue &&
                    string.IsNullOrEmpty(parametros.NomeCliente) &&
                    string.IsNullOrEmpty(parametros.NumeroTelefone) &&
                    !parametros.TipoFrota.HasValue &&
                    !parametros.PossibilidadeFecharFrio &&
                    !parametros.PossibilidadeFecharMorno &&
                    !parametros.PossibilidadeFecharQuente &&
                    !parametros.PossibilidadeFecharSuper &&
                    !parametros.VeiculoNovo &&
                    !parametros.VeiculoUsado &&
                    !parametros.TipoContatoTestDrive &&
                    !parametros.TipoContatoReclamacao &&
                    !parametros.TipoContatoResgate &&
                    string.IsNullOrEmpty(parametros.Revendas) &&
                    string.IsNullOrEmpty(parametros.Campanha) &&
                    string.IsNullOrEmpty(parametros.StatusContato) &&
                    string.IsNullOrEmpty(parametros.Departamento) &&
                    !parametros.ClientesSistematica &&
                    !parametros.ClientesBolsao &&
                    !parametros.SomenteVendedoresEquipe &&
                    !parametros.SomenteSemAgendamento &&
                    !parametros.VisitaNaoAgendada &&
                    !parametros.VisitaProspectada;
            }

            // ConfirmaAvisoDesempenho lets a repeated call skip the guard. Without it, a request
            // with no filter never reaches the database.
            if (!parametros.ConfirmaAvisoDesempenho && AvisoConfirmacaoDesempenho())
            {
                BeltaroDialogConfirmationModel lBeltaroDialogConfirmationModelPergunta = ConfiguracoesComunsDeDialogo
                                                                                      .PerguntaSimNao(
                                                                                          string.Format("Ao gerar este processo com a opção [{0}], todos os usuários poderão " +
                                                                                                        "sofrer com a degradação de desempenho do sistema.\n\nConfirma a geração do processo " +
                                                                                                        "mesmo assim?", "Sem filtro"));

                // The exception carries code 208 and the yes/no dialog model built above, so the
                // question reaches the caller through the exception rather than through the return
                // value.
                throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", lBeltaroDialogConfirmationModelPergunta);
            }

            // Option 0 is the general search path. It applies the situation and origin filters
            // plus the whole block of optional filters, and adds the user filter only when no
            // sales team is chosen.
            string sqlPesquisaContatos = SqlPesquisaContatos(parametros, 0);
            // parametros is passed along with the SQL so its properties, including the lists and
            // dates that SqlPesquisaContatos just filled in, can satisfy the :Name placeholders in
            // the text.
            List<AgendaVendedorContatosAgendadosModel> contatos = DbContext.ObterLista<AgendaVendedorContatosAgendadosModel>(sqlPesquisaContatos, parametros);

            // An empty result is an error only for a search with neither client name nor phone
            // number. A name or phone search with no hit returns normally.
            if (!contatos.Any() && string.IsNullOrEmpty(parametros.NomeCliente) && string.IsNullOrEmpty(parametros.NumeroTelefone))
            {
                throw new BeltaroParametrosRequestInvalidos("Nenhum registro foi encontrado para as opções informadas.");
            }

            // QuestionarIncluirNovoContato can only be true in the name-or-phone case, because any
            // other empty search has already thrown. Filtro returns the parameters as changed
            // during SQL building, for example with TipoUsuarioEncaminhado switched on and the In
            // lists filled.
            return new AgendaVendedorContatosAgendadosResult
            {
                Contatos = contatos,
                QuestionarIncluirNovoContato = !contatos.Any(),
                MsgIncluirNovoContato = "Deseja incluir um novo contato ? ",
                Filtro = parametros
            };
        }
        #endregion
        #region Métodos Privados

        #region Montagem do SQL
        /// <summary>
        /// Returns the SELECT text and changes parametros along the way. opcao decides the
        /// situation filter and which groups run. Options 0 and 1 run the large optional block.
        /// Options 1 and 2 add the user filter early. Options 1 to 3 keep only open contacts, as
        /// set in AplicarFiltroSituacaoOpcao. Any other value adds none of these.
        /// </summary>
        private string SqlPesquisaContatos(AgendaVendedorContatosAgendadosPesquisaModel parametros, int opcao)
        {
            #region Calcular Rentabilidade 
            // The general configuration decides whether the sales-objective and vehicle/plate
            // column groups are computed or replaced by constants, and which form the model filter
            // takes.
            AgendaVendedorConfiguracoesGeraisModel configGeral = ObterConfiguracoesGerais(parametros.Empresa, parametros.Revenda, parametros.Usuario);
            // These values feed :DtaAtual, the next-contact cutoff for option 1. The two
            // month-bound properties are the BETWEEN limits used by every sales and profitability
            // subquery.
            parametros.DtaAtual = DateTime.Now;
            parametros.DtaAtualPrimeiroDia = DateTime.Now.PrimeiroDia();
            parametros.DtaAtualUltimoDia = DateTime.Now.UltimoDia();

            // When no user type is chosen, the forwarded-user type is switched on, so a chosen
            // seller filters on CC.USUARIO_ENCAMINHADO by default. This also keeps the OR list
            // built in AplicarFiltroTipoUsuario from being empty.
            if (
                !parametros.TipoUsuarioEncaminhado &&
                !parametros.TipoUsuarioAbriu &&
                !parametros.TipoUsuarioParticipante)
            {
                parametros.TipoUsuarioEncaminhado = true;
            }

            // For options 0 and 1, setting any date-type flag that DtaSelecionadasPeriodo reads
            // turns the period filter on even if the request left PeriodoContato false.
            if ((new[] { 0, 1 }).Contains(opcao) && DtaSelecionadasPeriodo(parametros))
            {
                parametros.PeriodoContato = true;
            }

            const string LcSqlIcmsProdutoItem = "(COALESCE(FMI.VAL_ICMS,0) + COALESCE(FMI.VAL_PIS,0) + COALESCE(FMI.VAL_COFINS,0))";
            const string LcSqlCustoMedioProdutoItem = "(FMI.VAL_CUSTO_MEDIO)";

            string sLcSqlValorVenda = "(FMI.VAL_TOTAL_REAL_ITEM - COALESCE(FMI.VAL_DESCONTO,0))";
            // Profit per item is net sale minus freight minus taxes minus average cost. Example:
            // VAL_TOTAL_REAL_ITEM 1000, VAL_DESCONTO 50, VAL_FRETE 20, ICMS 100, PIS 10, COFINS 40
            // and VAL_CUSTO_MEDIO 600 give 950 − 20 − 150 − 600 = 180. When ObterSqlFrete returns
            // 0, the freight term drops out and the result is 200. Taxes are wrapped in COALESCE
            // but the cost is not, so a NULL cost makes that item's profit NULL, and SUM then
            // skips it.
            string sLcSqlRentabilidade = $"({sLcSqlValorVenda}-{ObterSqlFrete(parametros)}-{LcSqlIcmsProdutoItem}-{LcSqlCustoMedioProdutoItem})";
            #endregion

            #region StringBuilder
            StringBuilder sqlQuery = new StringBuilder();

            #endregion

            #region Colunas
            // Sales-objective columns. When MostrarObjetivoVenda is off, all four are the constant
            // 0 and no sales subquery runs per row. When it is on, each value is wrapped in
            // COALESCE to 0 and cast to DECIMAL(18, 3). Example: objective 10000 and realized 4000
            // give ValVendaRealizar 6000. A client without an objective gets 0, because NULL minus
            // 4000 is NULL before the outer COALESCE.
            string ObterColunasMostrarObjetivoVenda()
            {
                if (!configGeral.MostrarObjetivoVenda)
                {
                    // Both variants end with a comma because the text is spliced into the middle
                    // of the SELECT list, just before Chassi1.
                    return "    0 ValVendaRealizada, \n" +
                          "                        0 ValVendaRealizar, \n" +
                          "                        0 PctLucroBruto, \n" +
                          "                        0 ValRentabilidade, ";
                }
                return $"   CAST(COALESCE({CondicionalVendaRealizada}, 0) AS DECIMAL(18, 3)) ValVendaRealizada, \n" +
                       $"                        CAST(COALESCE(({ColunaValObjetivoVenda} - COALESCE({CondicionalVendaRealizada}, 0)), 0)AS DECIMAL(18, 3)) ValVendaRealizar, \n" +
                       $"                        CAST(COALESCE({ObterSqlPerRentabilidade(sLcSqlValorVenda, sLcSqlRentabilidade)}, 0)AS DECIMAL(18, 3)) PctLucroBruto, \n" +
                       $"                        CAST(COALESCE({ObterSqlRentabilidade(sLcSqlRentabilidade)}, 0)AS DECIMAL(18, 3)) ValRentabilidade, ";
            }

            // Vehicle and plate columns. When MostrarInfoVeiculoPlac is off, only UltimaPassagem,
            // PlacaOk and DesModelo are emitted, as typed NULL or empty placeholders. UltimaKm,
            // AnoFabricacao, AnoModelo, DtaVenda and KmMedia are then absent from the result set.
            // When it is on, each column follows the three-step chassis choice used for
            // ObterSqlDtaUltimaPassagem.
            string ObterColunasMostrarInfoVeiculoPlac()
            {
                if (!configGeral.MostrarInfoVeiculoPlac)
                {
                    return @"    CAST(NULL AS DATE) UltimaPassagem,                         
                        CAST('' AS VARCHAR(1)) PlacaOk,                         
                        CAST(NULL AS DATE) DesModelo,";
                }
                return $@"   {ObterSqlDtaUltimaPassagem} UltimaPassagem, 
                        {ObterColunaUltimaKm()} UltimaKm,
                        {ObterColunaPlacaOk()} PlacaOk,
                        {ObterColunaAnoFabricacao()} AnoFabricacao,
                        {ObterColunaAnoModelo()} AnoModelo,
                        {ObterColunaDtaVenda()} DtaVenda,
                        {ObterColunaKmMedia()} KmMedia,
                        {ObterColunaDesModelo()} DesModelo,";
            }
            #endregion

            #region Select
            // Computed columns come first and CC.* comes last. FAT_CLIENTE and GER_USUARIO are
            // inner joins, so a contact without a client or without a forwarded-to user is never
            // listed. The proposal, campaign (only DESTINO 'A' or 'T'), follow-up sheet and model
            // joins are outer, so their columns are NULL when there is no match. VM is reached
            // through OFS, so VM.DES_MODELO exists only when the contact's chassis has a follow-up
            // sheet. Motive and credit-block codes outside the CASE lists give NULL.
            sqlQuery.Append($@" SELECT
                                {ObterColunaDesContato1()} DesContato1,
                                FC.DDD_TELEFONE DddTelefone,
                                FC.TELEFONE Telefone,
                                FC.DDD_CELULAR DddCelular,
                                FC.CELULAR Celular,
                                FC.DDD_FAX DddFax,
                                FC.FAX Fax,
                                GU.LOGIN NomeUsuario,
                                CASE
                                    WHEN CC.MOTIVO_CONTATO = 'P' THEN 'Prospecção'
                                    WHEN CC.MOTIVO_CONTATO = 'C' THEN 'Contato de Propensão de Compra'
                                    WHEN CC.MOTIVO_CONTATO = 'V' THEN 'Visita Agendada'
                                    WHEN CC.MOTIVO_CONTATO = 'T' THEN 'Test-Drive'
                                    WHEN CC.MOTIVO_CONTATO = 'E' THEN 'Entrega Técnica'
                                    WHEN CC.MOTIVO_CONTATO = 'F' THEN 'Follow Up de Vendas'
                                END DescMotivoContato,
                                FC.CLIENTE Cliente,
                                COALESCE(FC.E_MAIL_CASA, FC.E_MAIL_TRABALHO) EmailCliente,
                                FC.NOME NomeCliente,
                                CASE
                                    WHEN FC.DDD_CELULAR > 99
                                      THEN CAST(FC.DDD_CELULAR AS CHAR(3)) ||  CAST(FC.CELULAR AS CHAR(10))
                                    ELSE CAST(FC.DDD_CELULAR AS CHAR(2)) || CAST(FC.CELULAR AS CHAR(10))
                                END CliCelular,
                                CASE
                                    WHEN FC.DDD_TELEFONE > 99
                                        THEN CAST(FC.DDD_TELEFONE AS CHAR(3)) || CAST(FC.TELEFONE AS CHAR(10))
                                    ELSE CAST(FC.DDD_TELEFONE AS CHAR(2)) || CAST(FC.TELEFONE AS CHAR(10))
                                END CliTelefone,
                                FC.LOGRADOURO_ENTREGA LogradouroEntrega,
                                FC.COMPLEMENTO_ENTREGA ComplementoEntrega,
                                FC.BAIRRO_ENTREGA BairroEntrega,
                                FC.MUNICIPIO_ENTREGA MunicipioEntrega,
                                FC.CEP_ENTREGA CepEntrega,
                                FC.UF_ENTREGA UfEntrega,
                                FC.E_MAIL_CASA EMailCasa,
                                FC.E_MAIL_TRABALHO EMailTrabalho,
                                FC.DDD_CELULAR DddCelular,
                                FC.PAIS_CELULAR PaisCelular,
                                FC.CELULAR Celular,
                                {ColunaDtaNascimento} DtaNascimento,
                                CFC.DES_FORMA_CONTATO DesFormaContato,
                                CASE
                                    WHEN VP.PROPOSTA is not null
                                        THEN VP.PROPOSTA
                                 ELSE {CondicionalColunaProposta}
                                END Proposta,
                                VP.VEICULO Veiculo,
                                CAM.DES_CAMPANHA DesCampanha,
                                CAM.DTA_VALIDADE_FIM DtaValidadeFim,
                                CAM.DESTINO Destino,
                                CAM.QUESTIONARIO Questionario,                                
                                {ObterColunasMostrarInfoVeiculoPlac()}                             
                                {ColunaModeloInteresse} ModeloInteresse,
                                {ColunaAnoModeloInteresse} AnoModeloInteresse,
                                {ColunaVeiculoInteresse} VeiculoInteresse,
                                {ColunaDesModeloInteresse} DesModeloInteresse,
                                {ColunaPacote} Pacote,
                                COALESCE({ColunaValObjetivoVenda},0) ValObjetivo, 
                                {ObterColunasMostrarObjetivoVenda()}
                                {ColunaChassi1} Chassi1,
                                {ColunaMaiorPossibilidadeFechar} MaiorPossibilidadeFechar,
                                {ColunaReclamacao} Reclamacao,
                                {ColunaDesReagendamento} DesReagendamento,
                                {ColunaDataTesteDrive} DataTesteDrive, 
                                {ColunaDataTesteDriveRea} DataTesteDriveRea,
                                {ColunaDtaFechamentoVenda} DtaFechamentoVenda,
                                {ColunaNroProvidencias} NroProvidencias,
                                {ColunaNroTentativa} NroTentativa,
                                CASE 
                                    WHEN (CC.RESGATE = 'S' and CC.CONTATO_ORIGEM is not null) 
                                        THEN CC.CONTATO_ORIGEM
                                    ELSE 0 
                                END NroContatoOrigem,
                                {ColunaDtaUltimoContato} DtaUltimoContato,
                                {ColunaReceptividade} Receptividade,
                                {ColunaUltimaReceptividade} UltimaReceptividade,
                                (select LOGIN from GER_USUARIO where USUARIO = CC.USUARIO_ABRIU) NomeUsuarioAbriu,
                                CASE 
                                    WHEN FC.BLOQUEIO_CREDITO = '0' THEN 'Sem bloqueio'
                                    WHEN FC.BLOQUEIO_CREDITO = '1' THEN 'Crédito normal'
                                    WHEN FC.BLOQUEIO_CREDITO = '2' THEN 'Consultar antes'
                                    WHEN FC.BLOQUEIO_CREDITO = '3' THEN 'Crédito suspenso'
                                    WHEN FC.BLOQUEIO_CREDITO = '4' THEN 'Advogado'
                                    WHEN FC.BLOQUEIO_CREDITO = '5' THEN 'Venda suspensa'
                                END BloqueioCredito,
                                {ColunaDtaUltimaProvidencia} DtaUltimaProvidencia,
                                {ColunaQtdCarros} QtdCarros,
                                {ObterColunaNroDias()} NroDias,
                                {ColunaOperador} Operador,
                                {ColunaDesStatusContato} DesStatusContato,
                                {ColunaDesCanalAcesso} DesCanalAcesso,
                                {ColunaDesTipoTrafego} DesTipoTrafego,
                                {ColunaDesTipoContato} DesTipoContato,
                                {ColunaDesSubTipoContato} DesSubTipoContato,
                                (select LOGIN from GER_USUARIO where USUARIO = CC.USU_BLOQUEIO_CONTATO) UsuarioBloqueioContato,
                                {ColunaDesOrigemTrafego} DesOrigemTrafego,
                                {ObterColunaDiasSemMov()} DiasSemMov,                                
                                {ObterColunaFaturado()} Faturado,
                                CC.DTA_CONTATO DtaContato,
                                CC.MELHOR_HORARIO MelhorHorario,
                                CC.*
                            FROM 
                                CAC_CONTATO CC
                            LEFT OUTER JOIN VEI_PROPOSTA VP ON (CC.EMPRESA = VP.EMPRESA)
                                AND (CC.REVENDA = VP.REVENDA)
                                AND (CC.CONTATO = VP.CONTATO)
                            LEFT OUTER JOIN CAC_CAMPANHA CAM ON (CC.EMPRESA = CAM.EMPRESA
                                AND CC.CAMPANHA = CAM.CAMPANHA
                                AND CAM.DESTINO IN ('A', 'T'))
                            LEFT OUTER JOIN OFI_FICHA_SEGUIMENTO OFS ON (CC.CHASSI = OFS.CHASSI)
                            LEFT OUTER JOIN VEI_MODELO VM ON (OFS.EMPRESA = VM.EMPRESA)
                                AND (OFS.MODELO = VM.MODELO)
                            INNER JOIN FAT_CLIENTE FC ON (CC.CLIENTE = FC.CLIENTE)
                            INNER JOIN GER_USUARIO GU ON (CC.USUARIO_ENCAMINHADO = GU.USUARIO)");

            // Conditions appended here extend the ON clause of the GER_USUARIO inner join. For an
            // inner join that removes rows just as a WHERE condition would.
            AplicarFiltroSomenteVendedoresEquipe(parametros, sqlQuery);
            AplicarFiltroSomenteSemAgendamento(parametros, sqlQuery);

            // CAC_FORMA_CONTATO is an inner join, so a contact whose FORMA_CONTATO has no row for
            // its company is dropped. Conditions appended next extend this ON clause.
            sqlQuery.Append(@"  INNER JOIN CAC_FORMA_CONTATO CFC ON (CC.FORMA_CONTATO = CFC.FORMA_CONTATO)
                                AND (CC.EMPRESA = CFC.EMPRESA) ");

            // This call decides whether a WHERE keyword appears. With
            // VisualizarTodosContatosEmpresaRevenda set, it opens the WHERE clause. Otherwise it
            // adds the store condition to the CAC_FORMA_CONTATO ON clause and no WHERE is written.
            // Every later filter starts with AND, so this call has to come before them.
            AplicarFiltroVisualizarTodosContatosEmpresaRevenda(parametros, sqlQuery);
            AplicarFiltroSituacaoOpcao(parametros, opcao, sqlQuery);

            // Options 1 and 2 apply the user filter here, ahead of the optional block.
            if (opcao == 1 || opcao == 2)
            {
                AplicarFiltroTipoUsuario(parametros, sqlQuery);
            }

            if (opcao == 0 || opcao == 1)
            {
                AplicarFiltroSistematica(parametros, sqlQuery);
                AplicarFiltroPeriodoContato(parametros, sqlQuery);

                // In the optional block, the user filter is skipped when a sales team is chosen,
                // so AplicarFiltroTimeVendas alone then decides whose contacts appear.
                if (string.IsNullOrEmpty(parametros.TimeVendas))
                {
                    AplicarFiltroTipoUsuario(parametros, sqlQuery);
                }

                AplicarFiltroDtaPrevisaoCompra(parametros, sqlQuery);
                AplicarFiltroPossibilidadeFechar(parametros, sqlQuery);
                AplicarFiltroNomeCliente(parametros, sqlQuery);
                AplicarFiltroNumeroTelefone(parametros, sqlQuery);
                AplicarFiltroModeloVeiculo(parametros, configGeral, sqlQuery);
                AplicarFiltroVeiculoNovoUsado(parametros, sqlQuery);
                AplicarFiltroTipoContatoTestDrive(parametros, sqlQuery);
                AplicarFiltroTipoContatoReclamacao(parametros, sqlQuery);
                AplicarFiltroTipoTrafego(parametros, sqlQuery);
                AplicarFiltroOrigemTrafego(parametros, sqlQuery);
                AplicarFiltroTipoContatoResgate(parametros, sqlQuery);
                AplicarFiltroCampanha(parametros, sqlQuery);
                AplicarFiltroStatusContato(parametros, sqlQuery);
                AplicarFiltroCanalAcesso(parametros, sqlQuery);
                AplicarFiltroTipoContato(parametros, sqlQuery);
                AplicarFiltroSubTipo(parametros, sqlQuery);
                AplicarFiltroDepartamento(parametros, sqlQuery);
                AplicarFiltroUltimaTentativaSemSucesso(parametros, sqlQuery);
                AplicarFiltroNumeroContato(parametros, sqlQuery);
                AplicarFiltroFuncao(parametros, sqlQuery);
                AplicarFiltroTimeVendas(parametros, sqlQuery);
                AplicarFiltroSemParticipacao(parametros, sqlQuery);
                AplicarFiltroPeriodoRevisao(parametros, sqlQuery);
                AplicarFiltroTipoRevisao(parametros, sqlQuery);
            }

            // The service-order filter applies for every option and is appended after all others.
            // The ordering by contact date and then by forwarded user's login is appended last,
            // after every condition.
            AplicarFiltroOrdemServico(parametros, sqlQuery);
            sqlQuery.Append(" ORDER BY CC.DTA_CONTATO, GU.LOGIN");

            #endregion

            return sqlQuery.ToString();
        }

        /// <summary>
        /// Contact description with carriage returns and line feeds replaced by spaces, so each
        /// contact reads as one line. Oracle spells the character function chr; the other database
        /// spells it char.
        /// </summary>
        private string ObterColunaDesContato1()
        {
            string concatChar = DbContext.IsOracle() ? "chr" : "char";
            return $"(replace(replace(CC.DES_CONTATO, {concatChar}(13), ' ' ), {concatChar}(10), ' ' ) )";
        }

        /// <summary>
        /// Highest mileage from OS with SITUACAO_OS 9 for the chassis chosen by the three-step
        /// rule. Unlike the last-visit column, this one has no department condition.
        /// </summary>
        private static string ObterColunaUltimaKm()
        {
            return @"  CASE
                        WHEN OFS.CHASSI IS NOT NULL
                            THEN (  SELECT MAX(OS.KILOMETRAGEM)
                     FROM OFI_ORDEM_SERVICO OS,
                          OFI_ATENDIMENTO ATE
                     WHERE ATE.CHASSI = OFS.CHASSI
                       AND ATE.EMPRESA = OS.EMPRESA
                       AND ATE.REVENDA = OS.REVENDA
                       AND ATE.CONTATO = OS.CONTATO
                       AND OS.SITUACAO_OS = 9)
                        WHEN (  SELECT max(OFP1.DTA_AQUISICAO)
             FROM OFI_FICHA_PROPRIETARIO OFP1
             WHERE OFP1.CLIENTE = CC.CLIENTE
               AND OFP1.PROPRIETARIO_ATUAL = 'S') IS NULL
                            THEN (  SELECT MAX(OS.KILOMETRAGEM)
                 FROM OFI_ORDEM_SERVICO OS,
                      OFI_ATENDIMENTO ATE
                 WHERE ATE.EMPRESA = OS.EMPRESA
                   AND ATE.REVENDA = OS.REVENDA
                   AND ATE.CONTATO = OS.CONTATO
                   AND OS.SITUACAO_OS = 9
                   AND ATE.CHASSI = (SELECT MAX(OFP.CHASSI)
                                     FROM OFI_FICHA_PROPRIETARIO OFP
                                     WHERE OFP.CLIENTE = CC.CLIENTE))
                        ELSE ( SELECT MAX(OS.KILOMETRAGEM)
                 FROM OFI_ORDEM_SERVICO OS,
                      OFI_ATENDIMENTO ATE
                 WHERE ATE.EMPRESA = OS.EMPRESA
                   AND ATE.REVENDA = OS.REVENDA
                   AND ATE.CONTATO = OS.CONTATO
                   AND OS.SITUACAO_OS = 9
                   AND ATE.CHASSI = (SELECT MAX(OFP.CHASSI)
                                     FROM OFI_FICHA_PROPRIETARIO OFP
                                     WHERE OFP.CLIENTE = CC.CLIENTE
                                       AND OFP.DTA_AQUISICAO = (  SELECT max(OFP1.DTA_AQUISICAO)
             FROM OFI_FICHA_PROPRIETARIO OFP1
             WHERE OFP1.CLIENTE = CC.CLIENTE
               AND OFP1.PROPRIETARIO_ATUAL = 'S')))
                     END ";
        }

        /// <summary>
        /// Plate taken from the joined follow-up sheet when there is one, or else from the
        /// follow-up sheet of the fallback chassis picked from the client's owner records. It is
        /// NULL if that chassis has no sheet.
        /// </summary>
        private static string ObterColunaPlacaOk()
        {
            return @"  CASE
                        WHEN OFS.CHASSI IS NOT NULL
                            THEN OFS.PLACA
                        WHEN (  SELECT max(OFP1.DTA_AQUISICAO)
             FROM OFI_FICHA_PROPRIETARIO OFP1
             WHERE OFP1.CLIENTE = CC.CLIENTE
               AND OFP1.PROPRIETARIO_ATUAL = 'S') IS NULL
                            THEN (SELECT OFS1.PLACA
               FROM OFI_FICHA_SEGUIMENTO OFS1
               WHERE OFS1.CHASSI =
                     (SELECT MAX(OFP.CHASSI)
                      FROM OFI_FICHA_PROPRIETARIO OFP
                      WHERE OFP.CLIENTE = CC.CLIENTE))
                      ELSE ( SELECT OFS1.PLACA
                 FROM OFI_FICHA_SEGUIMENTO OFS1
                 WHERE OFS1.CHASSI = (SELECT MAX(OFP.CHASSI)
                                      FROM OFI_FICHA_PROPRIETARIO OFP
                                      WHERE OFP.CLIENTE = CC.CLIENTE
                                        AND OFP.DTA_AQUISICAO = (  SELECT max(OFP1.DTA_AQUISICAO)
             FROM OFI_FICHA_PROPRIETARIO OFP1
             WHERE OFP1.CLIENTE = CC.CLIENTE
               AND OFP1.PROPRIETARIO_ATUAL = 'S')))
                    END ";
        }

        /// <summary>
        /// Manufacturing year by the same three-step chassis rule. The model-year, sale-date and
        /// average-mileage builders below repeat the pattern, each reading its own
        /// OFI_FICHA_SEGUIMENTO column.
        /// </summary>
        private static string ObterColunaAnoFabricacao()
        {
            return @"  CASE 
                        WHEN OFS.CHASSI IS NOT NULL
                            THEN OFS.ANO_FABRICACAO
                        WHEN (  SELECT max(OFP1.DTA_AQUISICAO)
             FROM OFI_FICHA_PROPRIETARIO OFP1
             WHERE OFP1.CLIENTE = CC.CLIENTE
               AND OFP1.PROPRIETARIO_ATUAL = 'S') IS NULL
                            THEN (  SELECT OFS1.ANO_FABRICACAO
                 FROM OFI_FICHA_SEGUIMENTO OFS1
                 WHERE OFS1.CHASSI = (SELECT MAX(OFP.CHASSI)
                                      FROM OFI_FICHA_PROPRIETARIO OFP
                                      WHERE OFP.CLIENTE = CC.CLIENTE)) 
                        ELSE ( SELECT OFS1.ANO_FABRICACAO
                 FROM OFI_FICHA_SEGUIMENTO OFS1
                 WHERE OFS1.CHASSI = (SELECT MAX(OFP.CHASSI)
                                      FROM OFI_FICHA_PROPRIETARIO OFP
                                      WHERE OFP.CLIENTE = CC.CLIENTE
                                        AND OFP.DTA_AQUISICAO = (  SELECT max(OFP1.DTA_AQUISICAO)
             FROM OFI_FICHA_PROPRIETARIO OFP1
             WHERE OFP1.CLIENTE = CC.CLIENTE
               AND OFP1.PROPRIETARIO_ATUAL = 'S')))
                    END ";
        }

        private static string ObterColunaAnoModelo()
        {
            return @"  CASE 
                        WHEN OFS.CHASSI IS NOT NULL
                            THEN OFS.ANO_MODELO
                        WHEN (  SELECT max(OFP1.DTA_AQUISICAO)
             FROM OFI_FICHA_PROPRIETARIO OFP1
             WHERE OFP1.CLIENTE = CC.CLIENTE
               AND OFP1.PROPRIETARIO_ATUAL = 'S') IS NULL
                            THEN (  SELECT OFS1.ANO_MODELO
                 FROM OFI_FICHA_SEGUIMENTO OFS1
                 WHERE OFS1.CHASSI = (SELECT MAX(OFP.CHASSI)
                                      FROM OFI_FICHA_PROPRIETARIO OFP
                                      WHERE OFP.CLIENTE = CC.CLIENTE))
                        ELSE ( SELECT OFS1.ANO_MODELO
                 FROM OFI_FICHA_SEGUIMENTO OFS1
                 WHERE OFS1.CHASSI = (SELECT MAX(OFP.CHASSI)
                                      FROM OFI_FICHA_PROPRIETARIO OFP
                                      WHERE OFP.CLIENTE = CC.CLIENTE
                                        AND OFP.DTA_AQUISICAO = (  SELECT max(OFP1.DTA_AQUISICAO)
             FROM OFI_FICHA_PROPRIETARIO OFP1
             WHERE OFP1.CLIENTE = CC.CLIENTE
               AND OFP1.PROPRIETARIO_ATUAL = 'S')))
                    END ";
        }

        private static string ObterColunaDtaVenda()
        {
            return @"  CASE 
                        WHEN OFS.CHASSI IS NOT NULL
                            THEN OFS.DTA_VENDA
                        WHEN (  SELECT max(OFP1.DTA_AQUISICAO)
             FROM OFI_FICHA_PROPRIETARIO OFP1
             WHERE OFP1.CLIENTE = CC.CLIENTE
               AND OFP1.PROPRIETARIO_ATUAL = 'S') IS NULL
                            THEN (  SELECT OFS1.DTA_VENDA
                 FROM OFI_FICHA_SEGUIMENTO OFS1
                 WHERE OFS1.CHASSI = (SELECT MAX(OFP.CHASSI)
                                      FROM OFI_FICHA_PROPRIETARIO OFP
                                      WHERE OFP.CLIENTE = CC.CLIENTE))
                        ELSE ( SELECT OFS1.DTA_VENDA
                 FROM OFI_FICHA_SEGUIMENTO OFS1
                 WHERE OFS1.CHASSI = (SELECT MAX(OFP.CHASSI)
                                      FROM OFI_FICHA_PROPRIETARIO OFP
                                      WHERE OFP.CLIENTE = CC.CLIENTE
                                        AND OFP.DTA_AQUISICAO = (  SELECT max(OFP1.DTA_AQUISICAO)
             FROM OFI_FICHA_PROPRIETARIO OFP1
             WHERE OFP1.CLIENTE = CC.CLIENTE
               AND OFP1.PROPRIETARIO_ATUAL = 'S')))
                    END";
        }

        private static string ObterColunaKmMedia()
        {
            return @"  CASE
                        WHEN OFS.CHASSI IS NOT NULL
                            THEN OFS.KM_MEDIA
                        WHEN (  SELECT max(OFP1.DTA_AQUISICAO)
             FROM OFI_FICHA_PROPRIETARIO OFP1
             WHERE OFP1.CLIENTE = CC.CLIENTE
               AND OFP1.PROPRIETARIO_ATUAL = 'S') IS NULL
                            THEN (  SELECT OFS1.KM_MEDIA
                 FROM OFI_FICHA_SEGUIMENTO OFS1
                 WHERE OFS1.CHASSI = (SELECT MAX(OFP.CHASSI)
                                      FROM OFI_FICHA_PROPRIETARIO OFP
                                      WHERE OFP.CLIENTE = CC.CLIENTE))
                        ELSE ( select OFS1.KM_MEDIA
                 from OFI_FICHA_SEGUIMENTO OFS1
                 where OFS1.CHASSI = (select max(OFP.CHASSI)
                                      from OFI_FICHA_PROPRIETARIO OFP
                                      where OFP.CLIENTE = CC.CLIENTE
                                        and OFP.DTA_AQUISICAO = (  SELECT max(OFP1.DTA_AQUISICAO)
             FROM OFI_FICHA_PROPRIETARIO OFP1
             WHERE OFP1.CLIENTE = CC.CLIENTE
               AND OFP1.PROPRIETARIO_ATUAL = 'S')))
                    END";
        }

        /// <summary>
        /// Model description. The first branch reuses the outer VM join, while the fallback
        /// branches join VEI_MODELO to the fallback chassis's sheet within the sheet's company.
        /// </summary>
        private static string ObterColunaDesModelo()
        {
            return @"  CASE
                        WHEN OFS.CHASSI IS NOT NULL
                            THEN  VM.DES_MODELO
                        WHEN (  SELECT max(OFP1.DTA_AQUISICAO)
             FROM OFI_FICHA_PROPRIETARIO OFP1
             WHERE OFP1.CLIENTE = CC.CLIENTE
               AND OFP1.PROPRIETARIO_ATUAL = 'S') IS NULL
                            THEN (  SELECT VM1.DES_MODELO
                 FROM OFI_FICHA_SEGUIMENTO OFS1,
                      VEI_MODELO VM1
                 WHERE OFS1.EMPRESA = VM1.EMPRESA
                   AND OFS1.MODELO = VM1.MODELO
                   AND OFS1.CHASSI = (SELECT MAX(OFP.CHASSI)
                                      FROM OFI_FICHA_PROPRIETARIO OFP
                                      WHERE OFP.CLIENTE = CC.CLIENTE))
                        ELSE ( SELECT VM1.DES_MODELO
                 FROM OFI_FICHA_SEGUIMENTO OFS1,
                      VEI_MODELO VM1
                 WHERE OFS1.EMPRESA = VM1.EMPRESA
                   AND OFS1.MODELO = VM1.MODELO
                   AND OFS1.CHASSI = (SELECT MAX(OFP.CHASSI)
                                      FROM OFI_FICHA_PROPRIETARIO OFP
                                      WHERE OFP.CLIENTE = CC.CLIENTE
                                        AND OFP.DTA_AQUISICAO = (  SELECT max(OFP1.DTA_AQUISICAO)
             FROM OFI_FICHA_PROPRIETARIO OFP1
             WHERE OFP1.CLIENTE = CC.CLIENTE
               AND OFP1.PROPRIETARIO_ATUAL = 'S')))
                    END ";
        }

        /// <summary>
        /// Days since the contact date, or 0 when there is none. Oracle strips the time from the
        /// stored date and subtracts it from CURRENT_DATE, keeping three decimals, while the other
        /// database counts day boundaries. Example: a contact on day D, evaluated at 18:00 on day
        /// D+2, gives 2.75 on Oracle and 2 elsewhere.
        /// </summary>
        private string ObterColunaNroDias()
        {
            return @"  CASE 
                        WHEN CC.DTA_CONTATO IS NOT NULL 
                            THEN " +
                            (DbContext.IsOracle()
                                ? "TRUNC((CURRENT_DATE - to_date(to_char(CC.DTA_CONTATO,'DD/MM/YYYY'),'DD/MM/YYYY')), 3)"
                                : "(DATEDIFF(DAY, CC.DTA_CONTATO, GETDATE()))") + @"
                        ELSE 0 
                    END";
        }

        /// <summary>
        /// Days since the client's latest movement. It counts only movements linked to a contact in
        /// the same company and store whose ORIGEM equals this contact's origin. A client without
        /// DTA_PRIMEIRA_FATURA, or with no such movement, gets 0 through the outer COALESCE. Oracle
        /// keeps fractional days; the other database counts whole days.
        /// </summary>
        private string ObterColunaDiasSemMov()
        {
            return @"  COALESCE((" + (DbContext.IsOracle()
                ? "SELECT TRUNC(CURRENT_DATE - MAX(DTA_ENTRADA_SAIDA), 3)"
                : "SELECT DATEDIFF(DAY, CAST(MAX(DTA_ENTRADA_SAIDA) AS DATE), GETDATE())") + @"
                    FROM 
                        FAT_MOVIMENTO_CAPA FMC,
                        CAC_CONTATO CAC
                    WHERE FMC.EMPRESA = CAC.EMPRESA
                      AND FMC.REVENDA = CAC.REVENDA
                      AND FMC.CONTATO = CAC.CONTATO
                      AND FMC.CLIENTE = FC.CLIENTE
                      AND FC.DTA_PRIMEIRA_FATURA IS NOT NULL
                      AND CAC.ORIGEM = CC.ORIGEM), 0)";
        }

        /// <summary>
        /// 'SIM' when the contact has at least one movement in its company and store whose STATUS
        /// is not 'C'. Every row of the subquery carries the same CONTATO, so DISTINCT leaves one
        /// value to compare with 0. No row gives NULL, which falls to 'NÃO'.
        /// </summary>
        private static string ObterColunaFaturado()
        {
            return @"  CASE
                        WHEN (  SELECT DISTINCT (FMC.CONTATO)
                 FROM FAT_MOVIMENTO_CAPA FMC
                 WHERE FMC.CONTATO = CC.CONTATO
                   AND FMC.EMPRESA = CC.EMPRESA
                   AND FMC.REVENDA = CC.REVENDA
                   AND FMC.STATUS <> 'C') > 0
                            THEN 'SIM'
                        ELSE 'NÃO'
                    END";
        }

        /// <summary>
        /// Reads both freight parameters on every call. The freight column is subtracted from
        /// profit unless both CONSIDERAR_FRETE_DEST_RENT and CONSIDERAR_FRETE_EMIT_RENT are true,
        /// in which case the expression uses 0.
        /// </summary>
        private string ObterSqlFrete(AgendaVendedorContatosAgendadosPesquisaModel parametros)
        {
            bool considerarFreteDestRent = _pecParametroModulo.ObterParametro(parametros.Empresa, parametros.Revenda, "CONSIDERAR_FRETE_DEST_RENT");
            bool considerarFreteEmitRent = _pecParametroModulo.ObterParametro(parametros.Empresa, parametros.Revenda, "CONSIDERAR_FRETE_EMIT_RENT");
            return !considerarFreteDestRent || !considerarFreteEmitRent ? " FMI.VAL_FRETE " : " 0 ";
        }

        /// <summary>
        /// Sums the per-item profit expression over the same movements that
        /// CondicionalVendaRealizada counts, for 'J' clients only, with other clients getting 0.
        /// The passed expression refers to FMI, so it only makes sense inside this FROM list.
        /// </summary>
        private string ObterSqlRentabilidade(string sLcSqlRentabilidade)
        {
            return @"  CASE
                       WHEN FC.FISJUR = 'J'
                           THEN (SELECT SUM(" + sLcSqlRentabilidade + @")
                                 FROM FAT_MOVIMENTO_CAPA FMC,
                                      FAT_MOVIMENTO_ITEM FMI,
                                      GER_DEPARTAMENTO GDE
                                 WHERE FMC.CLIENTE = CC.CLIENTE
                                   AND GDE.EMPRESA = FMC.EMPRESA
                                   AND GDE.REVENDA = FMC.REVENDA
                                   AND GDE.DEPARTAMENTO = FMC.DEPARTAMENTO
                                   AND FMC.DTA_ENTRADA_SAIDA BETWEEN :DtaAtualPrimeiroDia AND :DtaAtualUltimoDia
                                   AND GDE.IDENTIFICACAO = 'B'
                                   AND FMC.EMPRESA = FMI.EMPRESA
                                   AND FMC.REVENDA = FMI.REVENDA
                                   AND FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL
                                   AND FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL
                                   AND FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO
                                   AND FMC.CONTADOR = FMI.CONTADOR
                                   AND NOT EXISTS (SELECT 1
                                                   FROM FAT_MOVIMENTO_CAPA FMC1
                                                   WHERE FMC1.EMPRESA = FMC.EMPRESA
                                                     AND FMC1.REVENDA = FMC.REVENDA
                                                     AND FMC1.FATOPERACAO_ORIGINAL = FMC.FATOPERACAO))
                       ELSE 0
                    END";
        }

        /// <summary>
        /// Profit as a percentage of net sales over the month's movements. Example: items with net
        /// 950 / profit 180 and net 50 / profit −10 give 170 / 1000 × 100 = 17. A net total of 0
        /// gives 0 instead of dividing. No movements at all give NULL, which the caller turns into
        /// 0.
        /// </summary>
        private string ObterSqlPerRentabilidade(string sLcSqlValorVenda, string sLcSqlRentabilidade)
        {
            return $@"  CASE
                       WHEN FC.FISJUR = 'J'
                           THEN (SELECT CASE
                                            WHEN (sum({sLcSqlValorVenda}) = 0)
                                                THEN 0
                                            ELSE (sum({sLcSqlRentabilidade}) / sum({sLcSqlValorVenda}) * 100)
                                            END
                                 FROM FAT_MOVIMENTO_CAPA FMC,
                                      FAT_MOVIMENTO_ITEM FMI,
                                      GER_DEPARTAMENTO GDE
                                 WHERE FMC.CLIENTE = CC.CLIENTE
                                   AND GDE.EMPRESA = FMC.EMPRESA
                                   AND GDE.REVENDA = FMC.REVENDA
                                   AND GDE.DEPARTAMENTO = FMC.DEPARTAMENTO
                                   AND FMC.DTA_ENTRADA_SAIDA BETWEEN :DtaAtualPrimeiroDia AND :DtaAtualUltimoDia
                                   AND GDE.IDENTIFICACAO = 'B'
                                   AND FMC.EMPRESA = FMI.EMPRESA
                                   AND FMC.REVENDA = FMI.REVENDA
                                   AND FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL
                                   AND FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL
                                   AND FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO
                                   AND FMC.CONTADOR = FMI.CONTADOR
                                   AND NOT EXISTS (SELECT 1
                                                   FROM FAT_MOVIMENTO_CAPA FMC1
                                                   WHERE FMC1.EMPRESA = FMC.EMPRESA
                                                     AND FMC1.REVENDA = FMC.REVENDA
                                                     AND FMC1.FATOPERACAO_ORIGINAL = FMC.FATOPERACAO))
                       ELSE 0
                   END";
        }

        /// <summary>
        /// Upper date bound moved one day forward so that comparisons using &lt; include all of the
        /// final day. Example: a final day D becomes "&lt; D+1", which also matches times late on
        /// day D.
        /// </summary>
        private string ObterSqlPeriodoContatoFinal()
        {
            return DbContext.IsOracle() ? ":PeriodoContatoFinal + 1" : "DATEADD(day, 1, :PeriodoContatoFinal)";
        }

        /// <summary>
        /// Option 0 adds the chosen situations and origins. Option 1 keeps open contacts whose next
        /// contact is earlier than :DtaAtual. Option 2 keeps open contacts. Option 3 keeps open
        /// contacts whose client name starts with :NomeCliente. Any other value adds nothing.
        /// </summary>
        private static void AplicarFiltroSituacaoOpcao(AgendaVendedorContatosAgendadosPesquisaModel parametros, int opcao, StringBuilder sqlQuery)
        {
            switch (opcao)
            {
                case 0:
                    sqlQuery.Append(AplicarFiltroSituacao(parametros) + AplicarFiltroOrigem(parametros));
                    break;
                case 1:
                    sqlQuery.Append(" AND CC.SITUACAO = 'A' AND CC.DTA_NOVO_CONTATO < :DtaAtual ");
                    break;
                case 2:
                    sqlQuery.Append(" AND CC.SITUACAO = 'A' ");
                    break;
                case 3:
                    sqlQuery.Append(" AND CC.SITUACAO = 'A' AND FC.NOME LIKE CONCAT(:NomeCliente, '%') ");
                    break;
            }
        }

        /// <summary>
        /// Keeps contacts that have a service order in their company and store whose NRO_OS is in
        /// the comma list. The list passes through SQLHigenizaInParametroInt and is written into
        /// the text rather than bound.
        /// </summary>
        private static void AplicarFiltroOrdemServico(AgendaVendedorContatosAgendadosPesquisaModel parametros, StringBuilder sqlQuery)
        {
            if (!string.IsNullOrEmpty(parametros.OrdemServico))
            {
                sqlQuery.Append($@" AND EXISTS (SELECT 1
                                        FROM OFI_ORDEM_SERVICO OOS
                                        WHERE OOS.EMPRESA = CC.EMPRESA
                                          AND OOS.REVENDA = CC.REVENDA
                                          AND OOS.CONTATO = CC.CONTATO
                                          AND OOS.NRO_OS IN ({parametros.OrdemServico.SQLHigenizaInParametroInt("Ordem de Serviço", ",", ",")}))");
            }
        }

        /// <summary>
        /// Comma list of revision types written into an IN on TIPO_REVISAO_SERVICO after passing
        /// through SQLHigenizaInParametroInt.
        /// </summary>
        private static void AplicarFiltroTipoRevisao(AgendaVendedorContatosAgendadosPesquisaModel parametros, StringBuilder sqlQuery)
        {
            if (!string.IsNullOrEmpty(parametros.TipoRevisao))
            {
                sqlQuery.Append($" AND CC.TIPO_REVISAO_SERVICO IN ({parametros.TipoRevisao.SQLHigenizaInParametroInt("Revisão Tipo", ",", ",")})");
            }
        }

        /// <summary>
        /// Only the month and year of PeriodoRevisao are used, written into the text as numbers.
        /// The day and time of the given date are ignored.
        /// </summary>
        private static void AplicarFiltroPeriodoRevisao(AgendaVendedorContatosAgendadosPesquisaModel parametros, StringBuilder sqlQuery)
        {
            if (parametros.PeriodoRevisao != null)
            {
                sqlQuery.Append($" AND CC.MES_AGENDAMENTO = {parametros.PeriodoRevisao.Value.Month}" +
                                $" AND CC.ANO_AGENDAMENTO = {parametros.PeriodoRevisao.Value.Year}");
            }
        }

        /// <summary>
        /// A SemParticipacao of 0 removes contacts that have any providence by a user whose seller
        /// function is 'O'. Any other non-null value does the same for function 'V'.
        /// </summary>
        private static void AplicarFiltroSemParticipacao(AgendaVendedorContatosAgendadosPesquisaModel parametros, StringBuilder sqlQuery)
        {
            if (parametros.SemParticipacao != null)
            {
                sqlQuery.Append(@" AND NOT EXISTS (SELECT CPR.PROVIDENCIA
                                            FROM CAC_PROVIDENCIA CPR,
                                                 FAT_VENDEDOR FVE
                                            WHERE CPR.EMPRESA = CC.EMPRESA
                                              AND CPR.REVENDA = CC.REVENDA
                                              AND CPR.CONTATO = CC.CONTATO
                                              AND FVE.EMPRESA = CPR.EMPRESA
                                              AND FVE.REVENDA = CPR.REVENDA
                                              AND FVE.USUARIO = CPR.USUARIO
                                              AND FVE.FUNCAO = '" +
                                            (parametros.SemParticipacao == 0 ? "O" : "V") + "')");
            }
        }

        /// <summary>
        /// Keeps contacts whose forwarded-to user has a seller record in the same company and store
        /// belonging to one of the listed sales teams. The list passes through
        /// SQLHigenizaInParametroInt.
        /// </summary>
        private static void AplicarFiltroTimeVendas(AgendaVendedorContatosAgendadosPesquisaModel parametros, StringBuilder sqlQuery)
        {
            if (!string.IsNullOrEmpty(parametros.TimeVendas))
            {
                sqlQuery.Append($@" AND EXISTS (SELECT VENDEDOR
                                        FROM FAT_VENDEDOR
                                        WHERE EMPRESA = CC.EMPRESA
                                          AND REVENDA = CC.REVENDA
                                          AND USUARIO = CC.USUARIO_ENCAMINHADO
                                          AND TIME_VENDA IN ({parametros.TimeVendas.SQLHigenizaInParametroInt("Time de Vendas (385)", ",", ",")}))");
            }
        }

        /// <summary>
        /// Builds InFuncao from the three function flags and binds it as a list. Example:
        /// Recepcionista and Operador set give ["R", "O"], matching forwarded-to users whose seller
        /// function is R or O. The list is stored on parametros so the query can bind it.
        /// </summary>
        private static void AplicarFiltroFuncao(AgendaVendedorContatosAgendadosPesquisaModel parametros, StringBuilder sqlQuery)
        {
            if (parametros.FuncaoRecepcionista || parametros.FuncaoVendedor || parametros.FuncaoOperador)
            {
                parametros.InFuncao = new List<string>();

                if (parametros.FuncaoRecepcionista)
                {
                    parametros.InFuncao.Add("R");
                }
                if (parametros.FuncaoVendedor)
                {
                    parametros.InFuncao.Add("V");
                }
                if (parametros.FuncaoOperador)
                {
                    parametros.InFuncao.Add("O");
                }

                sqlQuery.Append(@" AND EXISTS ( SELECT VENDEDOR
                                        FROM FAT_VENDEDOR
                                        WHERE EMPRESA = CC.EMPRESA
                                          AND REVENDA = CC.REVENDA
                                          AND USUARIO = CC.USUARIO_ENCAMINHADO
                                          AND FUNCAO IN :InFuncao)");
            }
        }

        /// <summary>
        /// Exact contact number, bound as :NumeroContato.
        /// </summary>
        private static void AplicarFiltroNumeroContato(AgendaVendedorContatosAgendadosPesquisaModel parametros, StringBuilder sqlQuery)
        {
            if (parametros.NumeroContato.HasValue)
            {
                sqlQuery.Append(" AND CC.CONTATO = :NumeroContato");
            }
        }

        /// <summary>
        /// Keeps only contacts whose ULTIMA_TENTATIVA is 'N'.
        /// </summary>
        private static void AplicarFiltroUltimaTentativaSemSucesso(AgendaVendedorContatosAgendadosPesquisaModel parametros, StringBuilder sqlQuery)
        {
            if (parametros.UltimaTentativaSemSucesso)
            {
                sqlQuery.Append(" AND CC.ULTIMA_TENTATIVA = 'N'");
            }
        }

        /// <summary>
        /// Like the other comma-list filters that follow (sub-type, type, channel, status,
        /// campaign, traffic origin and traffic type), the raw text goes through
        /// SQLHigenizaInParametroInt with a label and is written into the IN list rather than
        /// bound. An empty or null string skips the filter.
        /// </summary>
        private static void AplicarFiltroDepartamento(AgendaVendedorContatosAgendadosPesquisaModel parametros, StringBuilder sqlQuery)
        {
            if (!string.IsNullOrEmpty(parametros.Departamento))
            {
                sqlQuery.Append($" AND CC.DEPARTAMENTO IN ({parametros.Departamento.SQLHigenizaInParametroInt("Departamento", ",", ",")})");
            }
        }

        private static void AplicarFiltroSubTipo(AgendaVendedorContatosAgendadosPesquisaModel parametros, StringBuilder sqlQuery)
        {
            if (!string.IsNullOrEmpty(parametros.SubTipo))
            {
                sqlQuery.Append($" AND CC.SUB_TIPO_CONTATO IN ({parametros.SubTipo.SQLHigenizaInParametroInt("Sub-Tipo", ",", ",")})");
            }
        }

        private static void AplicarFiltroTipoContato(AgendaVendedorContatosAgendadosPesquisaModel parametros, StringBuilder sqlQuery)
        {
            if (!string.IsNullOrEmpty(parametros.TipoContato))
            {
                sqlQuery.Append($" AND CC.TIPO_CONTATO IN ({parametros.TipoContato.SQLHigenizaInParametroInt("Tipo do Contato", ",", ",")})");
            }
        }

        private static void AplicarFiltroCanalAcesso(AgendaVendedorContatosAgendadosPesquisaModel parametros, StringBuilder sqlQuery)
        {
            if (!string.IsNullOrEmpty(parametros.CanalAcesso))
            {
                sqlQuery.Append($" AND CC.CANAL_ACESSO IN ({parametros.CanalAcesso.SQLHigenizaInParametroInt("Canal de Acesso", ",", ",")})");
            }
        }

        private static void AplicarFiltroStatusContato(AgendaVendedorContatosAgendadosPesquisaModel parametros, StringBuilder sqlQuery)
        {
            if (!string.IsNullOrEmpty(parametros.StatusContato))
            {
                sqlQuery.Append($" AND CC.STATUS_CONTATO IN ({parametros.StatusContato.SQLHigenizaInParametroInt("Status do Contato", ",", ",")})");
            }
        }

        private static void AplicarFiltroCampanha(AgendaVendedorContatosAgendadosPesquisaModel parametros, StringBuilder sqlQuery)
        {
            if (!string.IsNullOrEmpty(parametros.Campanha))
            {
                sqlQuery.Append($" AND CC.CAMPANHA IN ({parametros.Campanha.SQLHigenizaInParametroInt("Campanha", ",", ",")})");
            }
        }

        /// <summary>
        /// Keeps only contacts flagged RESGATE 'S'. These are the same contacts for which
        /// NroContatoOrigem can show the origin contact.
        /// </summary>
        private static void AplicarFiltroTipoContatoResgate(AgendaVendedorContatosAgendadosPesquisaModel parametros, StringBuilder sqlQuery)
        {
            if (parametros.TipoContatoResgate)
            {
                sqlQuery.Append(" AND CC.RESGATE = 'S'");
            }
        }

        private static void AplicarFiltroOrigemTrafego(AgendaVendedorContatosAgendadosPesquisaModel parametros, StringBuilder sqlQuery)
        {
            if (!string.IsNullOrEmpty(parametros.OrigemTrafego))
            {
                sqlQuery.Append($" AND CC.ORIGEM_TRAFEGO IN ({parametros.OrigemTrafego.SQLHigenizaInParametroInt("Origem Tráfego", ",", ",")})");
            }
        }

        private static void AplicarFiltroTipoTrafego(AgendaVendedorContatosAgendadosPesquisaModel parametros, StringBuilder sqlQuery)
        {
            if (!string.IsNullOrEmpty(parametros.TipoTrafego))
            {
                sqlQuery.Append($" AND CC.TIPO_TRAFEGO IN ({parametros.TipoTrafego.SQLHigenizaInParametroInt("Tipo Tráfego", ",", ",")})");
            }
        }

        /// <summary>
        /// Keeps contacts with at least one providence flagged as a complaint, the same rule that
        /// fills the Reclamacao column with 'S'.
        /// </summary>
        private static void AplicarFiltroTipoContatoReclamacao(AgendaVendedorContatosAgendadosPesquisaModel parametros, StringBuilder sqlQuery)
        {
            if (parametros.TipoContatoReclamacao)
            {
                sqlQuery.Append(@" AND EXISTS ( SELECT PROVIDENCIA
                                        FROM CAC_PROVIDENCIA
                                        WHERE EMPRESA = CC.EMPRESA
                                          AND REVENDA = CC.REVENDA
                                          AND CONTATO = CC.CONTATO
                                          AND RECLAMACAO = 'S')");
            }
        }

        /// <summary>
        /// Keeps contacts with at least one interest that has a planned test-drive date, whether or
        /// not the test drive took place.
        /// </summary>
        private static void AplicarFiltroTipoContatoTestDrive(AgendaVendedorContatosAgendadosPesquisaModel parametros, StringBuilder sqlQuery)
        {
            if (parametros.TipoContatoTestDrive)
            {
                sqlQuery.Append(@" AND EXISTS ( SELECT DTA_TESTE_DRIVE
                                        FROM CAC_INTERESSE
                                        WHERE EMPRESA = CC.EMPRESA
                                          AND REVENDA = CC.REVENDA
                                          AND CONTATO = CC.CONTATO
                                          AND DTA_TESTE_DRIVE IS NOT NULL)");
            }
        }

        /// <summary>
        /// Matches PRETENDIDO_NU on any interest of the contact, not only the newest. Example: both
        /// flags set give IN ('N','U'). The values are fixed quoted literals, so nothing from the
        /// request enters the text.
        /// </summary>
        private static void AplicarFiltroVeiculoNovoUsado(AgendaVendedorContatosAgendadosPesquisaModel parametros, StringBuilder sqlQuery)
        {
            if (parametros.VeiculoNovo || parametros.VeiculoUsado)
            {
                List<string> veiculoTipo = new List<string>();

                if (parametros.VeiculoNovo)
                    veiculoTipo.Add("'N'");
                if (parametros.VeiculoUsado)
                    veiculoTipo.Add("'U'");

                sqlQuery.Append($@" AND EXISTS (SELECT INTERESSE
                                        FROM CAC_INTERESSE
                                        WHERE EMPRESA = CC.EMPRESA
                                          AND REVENDA = CC.REVENDA
                                          AND CONTATO = CC.CONTATO
                                          AND PRETENDIDO_NU IN ({string.Join(",", veiculoTipo)}))");
            }
        }

        /// <summary>
        /// With MostrarInfoVeiculoPlac on, the prefix match runs on the model of the joined
        /// follow-up sheet, so contacts without a sheet are excluded. Otherwise it matches the
        /// model of any interest of the contact.
        /// </summary>
        private static void AplicarFiltroModeloVeiculo(AgendaVendedorContatosAgendadosPesquisaModel parametros, AgendaVendedorConfiguracoesGeraisModel configGeral, StringBuilder sqlQuery)
        {
            if (!string.IsNullOrEmpty(parametros.ModeloVeiculo))
            {
                sqlQuery.Append(configGeral.MostrarInfoVeiculoPlac
                    ? "  AND VM.DES_MODELO LIKE CONCAT(:ModeloVeiculo, '%')"
                    : @" AND EXISTS (   SELECT CIN.INTERESSE
                                FROM CAC_INTERESSE CIN,
                                     VEI_MODELO VMO
                                WHERE CIN.EMPRESA = CC.EMPRESA
                                  AND CIN.REVENDA = CC.REVENDA
                                  AND CIN.CONTATO = CC.CONTATO
                                  AND VMO.EMPRESA = CIN.EMPRESA
                                  AND VMO.MODELO = CIN.MODELO
                                  AND VMO.DES_MODELO LIKE CONCAT(:ModeloVeiculo, '%'))");
            }
        }

        /// <summary>
        /// Exact match against any of the contact's three phone columns in CAC_CONTATO, not the
        /// client phones shown in the SELECT.
        /// </summary>
        private static void AplicarFiltroNumeroTelefone(AgendaVendedorContatosAgendadosPesquisaModel parametros, StringBuilder sqlQuery)
        {
            if (!string.IsNullOrEmpty(parametros.NumeroTelefone))
            {
                sqlQuery.Append(" AND (CC.TELEFONE_1 = :NumeroTelefone OR CC.TELEFONE_2 = :NumeroTelefone OR CC.TELEFONE_3 = :NumeroTelefone)");
            }
        }

        /// <summary>
        /// Prefix match on the client name; the text is bound as :NomeCliente and joined to the '%'
        /// wildcard by CONCAT in SQL.
        /// </summary>
        private static void AplicarFiltroNomeCliente(AgendaVendedorContatosAgendadosPesquisaModel parametros, StringBuilder sqlQuery)
        {
            if (!string.IsNullOrEmpty(parametros.NomeCliente))
            {
                sqlQuery.Append(" AND FC.NOME LIKE CONCAT(:NomeCliente, '%')");
            }
        }

        /// <summary>
        /// Fills InPossibilidadeFechar (Frio 0, Morno 1, Quente 2, Super 3) and tests only the
        /// newest interest. The MaiorPossibilidadeFechar column instead uses the maximum over all
        /// interests. Example: an older interest at 3 and the newest at 0 pass a Frio filter while
        /// the column shows 'Super-Quente'.
        /// </summary>
        private static void AplicarFiltroPossibilidadeFechar(AgendaVendedorContatosAgendadosPesquisaModel parametros, StringBuilder sqlQuery)
        {
            if (parametros.PossibilidadeFecharFrio || parametros.PossibilidadeFecharMorno || parametros.PossibilidadeFecharQuente || parametros.PossibilidadeFecharSuper)
            {
                parametros.InPossibilidadeFechar = new List<int>();

                if (parametros.PossibilidadeFecharFrio)
                    parametros.InPossibilidadeFechar.Add(0);
                if (parametros.PossibilidadeFecharMorno)
                    parametros.InPossibilidadeFechar.Add(1);
                if (parametros.PossibilidadeFecharQuente)
                    parametros.InPossibilidadeFechar.Add(2);
                if (parametros.PossibilidadeFecharSuper)
                    parametros.InPossibilidadeFechar.Add(3);

                sqlQuery.Append(@"  AND EXISTS (SELECT INTERESSE
                                        FROM CAC_INTERESSE
                                        WHERE POSSIBILIDADE_FECHAR IN :InPossibilidadeFechar
                                          AND EMPRESA = CC.EMPRESA AND REVENDA = CC.REVENDA AND CONTATO = CC.CONTATO
                                          AND INTERESSE = (SELECT MAX(INTERESSE)
                                                           FROM CAC_INTERESSE
                                                           WHERE EMPRESA = CC.EMPRESA
                                                             AND REVENDA = CC.REVENDA
                                                             AND CONTATO = CC.CONTATO))");
            }
        }

        /// <summary>
        /// Applies only when both bounds are given; a single bound adds no condition. It keeps
        /// contacts with any interest whose closing date lies in the range, both ends included.
        /// </summary>
        private static void AplicarFiltroDtaPrevisaoCompra(AgendaVendedorContatosAgendadosPesquisaModel parametros, StringBuilder sqlQuery)
        {
            if (parametros.DtaPrevisaoCompraInicial.HasValue && parametros.DtaPrevisaoCompraFinal.HasValue)
            {
                sqlQuery.Append(@" AND EXISTS ( SELECT INTERESSE
                                        FROM CAC_INTERESSE
                                        WHERE EMPRESA = CC.EMPRESA
                                          AND REVENDA = CC.REVENDA
                                          AND CONTATO = CC.CONTATO
                                          AND DTA_FECHAMENTO BETWEEN :DtaPrevisaoCompraInicial and :DtaPrevisaoCompraFinal)");
            }
        }

        /// <summary>
        /// Runs the date filters only when PeriodoContato is true. SqlPesquisaContatos sets it for
        /// options 0 and 1 when a flag read by DtaSelecionadasPeriodo is on; otherwise it comes
        /// from the request. The contact-date and closing-date filters inside are ANDed with each
        /// other and with the related-dates group.
        /// </summary>
        private void AplicarFiltroPeriodoContato(AgendaVendedorContatosAgendadosPesquisaModel parametros, StringBuilder sqlQuery)
        {
            if (parametros.PeriodoContato)
            {
                AplicarFiltroDtaSelecionadasContato(parametros, sqlQuery);
                AplicarFiltroDtaSelecionadasAgendaOficina(parametros, sqlQuery);
                AplicarFiltroDatasRelacionadas(parametros, sqlQuery);
                AplicarFiltroDtaSelecionadasFechamento(parametros, sqlQuery);
            }
        }

        /// <summary>
        /// Combines the chosen date types with OR, so a contact matches if any of them falls in the
        /// period. Example: with both bounds set and the initial-contact and providence flags on,
        /// it appends AND ((CC.DTA_CONTATO &gt;= :PeriodoContatoInicial AND CC.DTA_CONTATO &lt;
        /// final+1) OR EXISTS(providence in range)).
        /// </summary>
        private void AplicarFiltroDatasRelacionadas(AgendaVendedorContatosAgendadosPesquisaModel parametros, StringBuilder sqlQuery)
        {
            // Builds a parenthesized condition from whichever bounds exist. The outer check
            // guarantees at least one bound, so the parentheses are never empty.
            string SqlDtaPeriodo(string coluna, DateTime? dtaInicial, DateTime? dtaFinal)
            {
                List<string> colunas = new List<string>();

                if (dtaInicial.HasValue)
                    colunas.Add(coluna + " >= :PeriodoContatoInicial");
                if (dtaFinal.HasValue)
                    colunas.Add(coluna + " < " + ObterSqlPeriodoContatoFinal());

                return "(" + string.Join(" AND ", colunas) + ")";
            }

            if
                (
                    parametros.PeriodoContatoInicial.HasValue ||
                    parametros.PeriodoContatoFinal.HasValue
                )
            {
                if (
                        parametros.DtaSelecionadasContatoInicial ||
                        parametros.DtaSelecionadasProximoContato ||
                        parametros.DtaSelecionadasProvidencia ||
                        parametros.DtaSelecionadasTestDrive
                    )
                {
                    List<string> filtros = new List<string>();

                    if (parametros.DtaSelecionadasContatoInicial)
                    {
                        filtros.Add(SqlDtaPeriodo("CC.DTA_CONTATO", parametros.PeriodoContatoInicial, parametros.PeriodoContatoFinal));
                    }
                    if (parametros.DtaSelecionadasProximoContato)
                    {
                        filtros.Add(SqlDtaPeriodo("CC.DTA_NOVO_CONTATO", parametros.PeriodoContatoInicial, parametros.PeriodoContatoFinal));
                    }
                    if (parametros.DtaSelecionadasProvidencia)
                    {
                        filtros.Add(AplicarFiltroDtaSelecionadasProvidencia(parametros));
                    }
                    if (parametros.DtaSelecionadasTestDrive)
                    {
                        filtros.Add(AplicarFiltroDtaSelecionadasTestDrive(parametros));
                    }
                    // The four flags checked above each add one entry, so the list is never empty
                    // here.
                    if (filtros.Any())
                    {
                        sqlQuery.Append(" AND (" + string.Join(" OR ", filtros) + ")");
                    }
                }
            }
        }

        /// <summary>
        /// Counts only interests with a planned test drive that was neither done
        /// (DTA_TEST_DRIVE_REA NULL) nor given a reason for not happening, with the planned date
        /// inside whichever period bounds exist.
        /// </summary>
        private string AplicarFiltroDtaSelecionadasTestDrive(AgendaVendedorContatosAgendadosPesquisaModel parametros)
        {
            string sql = @"EXISTS (SELECT DTA_TESTE_DRIVE FROM CAC_INTERESSE
                WHERE EMPRESA = CC.EMPRESA
                AND REVENDA = CC.REVENDA
                AND CONTATO = CC.CONTATO
                AND DTA_TEST_DRIVE_REA IS NULL
                AND MOTIVO_NAO_TESTDRIVE IS NULL";

            if (parametros.PeriodoContatoInicial.HasValue)
            {
                sql += " AND DTA_TESTE_DRIVE >= :PeriodoContatoInicial";
            }

            if (parametros.PeriodoContatoFinal.HasValue)
            {
                sql += " AND DTA_TESTE_DRIVE < " + ObterSqlPeriodoContatoFinal();
            }

            return sql + ")";
        }

        /// <summary>
        /// Keeps contacts with any providence dated inside whichever period bounds exist, with the
        /// upper bound shifted one day forward.
        /// </summary>
        private string AplicarFiltroDtaSelecionadasProvidencia(AgendaVendedorContatosAgendadosPesquisaModel parametros)
        {
            string sql = @"EXISTS (SELECT DTA_PROVIDENCIA FROM CAC_PROVIDENCIA
                WHERE EMPRESA = CC.EMPRESA
                AND REVENDA = CC.REVENDA
                AND CONTATO = CC.CONTATO";

            if (parametros.PeriodoContatoInicial.HasValue)
            {
                sql += " AND DTA_PROVIDENCIA >= :PeriodoContatoInicial";
            }

            if (parametros.PeriodoContatoFinal.HasValue)
            {
                sql += " AND DTA_PROVIDENCIA < " + ObterSqlPeriodoContatoFinal();
            }

            return sql + ")";
        }

        /// <summary>
        /// Each bound is appended separately, so a single bound still filters CC.DTA_FECHAMENTO
        /// from one side.
        /// </summary>
        private void AplicarFiltroDtaSelecionadasFechamento(AgendaVendedorContatosAgendadosPesquisaModel parametros, StringBuilder sqlQuery)
        {
            if (parametros.DtaSelecionadasFechamento)
            {
                if (parametros.PeriodoContatoInicial.HasValue)
                {
                    sqlQuery.Append(" AND CC.DTA_FECHAMENTO >= :PeriodoContatoInicial");
                }
                if (parametros.PeriodoContatoFinal.HasValue)
                {
                    sqlQuery.Append($" AND CC.DTA_FECHAMENTO < {ObterSqlPeriodoContatoFinal()}");
                }
            }
        }

        /// <summary>
        /// Unlike the other date filters, this one always uses both period bounds in a BETWEEN on
        /// the workshop scheduling date, with the upper bound shifted one day forward.
        /// </summary>
        private void AplicarFiltroDtaSelecionadasAgendaOficina(AgendaVendedorContatosAgendadosPesquisaModel parametros, StringBuilder sqlQuery)
        {
            if (parametros.DtaSelecionadasAgendaOficina)
            {
                sqlQuery.Append($@"   AND EXISTS (  SELECT OFII.CONTATO FROM OFI_ATENDIMENTO OFII 
                                                    WHERE 
                                                    OFII.EMPRESA = CC.EMPRESA 
                                                    AND OFII.REVENDA = CC.REVENDA 
                                                    AND OFII.CONTATO = CC.CONTATO 
                                                    AND OFII.DTA_AGENDAMENTO BETWEEN  :PeriodoContatoInicial 
                                                    AND {ObterSqlPeriodoContatoFinal()})");
            }
        }

        /// <summary>
        /// A contact matches when its contact date is in range and it has no next-contact date, or
        /// when its next-contact date is in range. So once a contact has been rescheduled, only the
        /// new date counts.
        /// </summary>
        private void AplicarFiltroDtaSelecionadasContato(AgendaVendedorContatosAgendadosPesquisaModel parametros, StringBuilder sqlQuery)
        {
            string ObterSqlDataPeriodo(string coluna)
            {
                var valores = new List<string>();

                if (parametros.PeriodoContatoInicial.HasValue)
                    valores.Add("CC." + coluna + " >= :PeriodoContatoInicial ");

                if (parametros.PeriodoContatoFinal.HasValue)
                    valores.Add("CC." + coluna + " < " + ObterSqlPeriodoContatoFinal());

                return string.Join(" AND ", valores);
            }

            if ((parametros.PeriodoContatoInicial.HasValue || parametros.PeriodoContatoFinal.HasValue) && parametros.DtaSelecionadasContato)
            {
                if (parametros.PeriodoContatoInicial.HasValue || parametros.PeriodoContatoFinal.HasValue)
                {
                    sqlQuery.Append($@" AND ((({ObterSqlDataPeriodo("DTA_CONTATO")}) AND CC.DTA_NOVO_CONTATO IS NULL) 
                                OR ({ObterSqlDataPeriodo("DTA_NOVO_CONTATO")}))");
                }
            }
        }

        /// <summary>
        /// Each flag adds its own independent AND condition. Clients must be flagged both
        /// SISTEMATICA and BOLSAO when both boxes are ticked, and TipoFrota is bound as a
        /// parameter.
        /// </summary>
        private static void AplicarFiltroSistematica(AgendaVendedorContatosAgendadosPesquisaModel parametros, StringBuilder sqlQuery)
        {
            if (parametros.ClientesSistematica)
            {
                sqlQuery.Append(" AND FC.SISTEMATICA = 'S' ");
            }

            if (parametros.ClientesBolsao)
            {
                sqlQuery.Append(" AND FC.BOLSAO = 'S' ");
            }

            if (parametros.TipoFrota.HasValue)
            {
                sqlQuery.Append(" AND CC.TIPO_FROTA = :TipoFrota ");
            }

            if (parametros.VisitaNaoAgendada)
            {
                sqlQuery.Append(" AND CC.NAO_AGENDADA = 'S' ");
            }

            if (parametros.VisitaProspectada)
            {
                sqlQuery.Append(" AND CC.PROSPECTADO = 'S' ");
            }
        }

        private static void AplicarFiltroTipoUsuario(AgendaVendedorContatosAgendadosPesquisaModel parametros, StringBuilder sqlQuery)
        {
            if (parametros.EncaminhadoVendedor != null && parametros.EncaminhadoVendedor != TODOS_VENDEDORES)
            {

                List<string> tipoUsuario = new List<string>();

                if (parametros.TipoUsuarioEncaminhado)
                    tipoUsuario.Add("CC.USUARIO_ENCAMINHADO = :EncaminhadoVendedor");
                if (parametros.TipoUsuarioAbriu)
                    tipoUsuario.Add("CC.USUARIO_ABRIU = :EncaminhadoVendedor");
                if (parametros.TipoUsuarioParticipante)
                {
                    tipoUsuario.Add(@"(EXISTS(SELECT CPR.USUARIO
                                    FROM CAC_PROVIDENCIA CPR
                                    WHERE CPR.EMPRESA = CC.EMPRESA
                                      AND CPR.REVENDA = CC.REVENDA
                                      AND CPR.CONTATO = CC.CONTATO
                                      AND CPR.USUARIO = :EncaminhadoVendedor))");

                    tipoUsuario.Add(@"EXISTS(SELECT CACP.PROVIDENCIA
                            FROM CAC_PROVIDENCIA CACP
                            WHERE CACP.EMPRESA = CC.EMPRESA
                              AND CACP.REVENDA = CC.REVENDA
                              AND CACP.CONTATO = CC.CONTATO
                              AND CACP.PART_VENDA = 'S')");
                }
                if (tipoUsuario.Any())
                {
                    sqlQuery.Append($" AND ({string.Join(" OR ", tipoUsuario)})");
                }
            }
        }

        /// <summary>
        /// Viewing everything keeps contacts of every company and store with codes above zero.
        /// Otherwise it keeps the stores from the Revendas comma list, which passes through
        /// SQLHigenizaInParametroInt, or else the single bound :Revenda.
        /// </summary>
        private static void AplicarFiltroVisualizarTodosContatosEmpresaRevenda(AgendaVendedorContatosAgendadosPesquisaModel parametros, StringBuilder sqlQuery)
        {
            if (parametros.VisualizarTodosContatosEmpresaRevenda)
            {
                sqlQuery.Append(" WHERE CC.EMPRESA > 0 AND CC.REVENDA > 0 ");
            }
            else
            {
                sqlQuery.Append(!string.IsNullOrEmpty(parametros.Revendas)
                    ? " AND CC.REVENDA IN (" + parametros.Revendas.SQLHigenizaInParametroInt("Revenda (284)", ",", ",") + ")"
                    : " AND CC.REVENDA = :Revenda");
            }
        }

        /// <summary>
        /// GU is the user the contact was forwarded to, so this keeps contacts forwarded to users
        /// whose GERENTE is the requesting user.
        /// </summary>
        private static void AplicarFiltroSomenteVendedoresEquipe(AgendaVendedorContatosAgendadosPesquisaModel parametros, StringBuilder sqlQuery)
        {
            if (parametros.SomenteVendedoresEquipe)
            {
                sqlQuery.Append(" AND (GU.GERENTE = :Usuario) ");
            }
        }

        /// <summary>
        /// Keeps contacts that have no workshop atendimento row at all in their company and store.
        /// </summary>
        private static void AplicarFiltroSomenteSemAgendamento(AgendaVendedorContatosAgendadosPesquisaModel parametros, StringBuilder sqlQuery)
        {
            if (parametros.SomenteSemAgendamento)
            {
                sqlQuery.Append(@"  AND NOT EXISTS ( SELECT OFII.CONTATO
                                                 FROM OFI_ATENDIMENTO OFII
                                                 WHERE OFII.EMPRESA = CC.EMPRESA
                                                   AND OFII.REVENDA = CC.REVENDA
                                                   AND OFII.CONTATO = CC.CONTATO) ");
            }
        }
        #endregion
        #region Filtro

        /// <summary>
        /// True when any of the initial-contact, next-contact, workshop-schedule or providence date
        /// flags is set. SqlPesquisaContatos uses it to switch PeriodoContato on.
        /// </summary>
        private static bool DtaSelecionadasPeriodo(AgendaVendedorContatosAgendadosPesquisaModel parametros)
        {
            return parametros.DtaSelecionadasContatoInicial ||
                parametros.DtaSelecionadasProximoContato ||
                parametros.DtaSelecionadasAgendaOficina ||
                parametros.DtaSelecionadasProvidencia ||
                parametros.DtaSelecionadasProvidencia;
        }

        /// <summary>
        /// Fills InSituacao with A, F or S for each ticked situation and returns the list-bound IN
        /// condition. With nothing ticked it returns an empty string, so contacts in any situation
        /// pass.
        /// </summary>
        private static string AplicarFiltroSituacao(AgendaVendedorContatosAgendadosPesquisaModel parametros)
        {
            if (parametros.SituacaoAberto || parametros.SituacaoFechado || parametros.SituacaoSuspenso)
            {
                parametros.InSituacao = new List<string>();

                if (parametros.SituacaoAberto)
                {
                    parametros.InSituacao.Add("A");
                }
                if (parametros.SituacaoFechado)
                {
                    parametros.InSituacao.Add("F");
                }
                if (parametros.SituacaoSuspenso)
                {
                    parametros.InSituacao.Add("S");
                }

                return " AND CC.SITUACAO IN :InSituacao ";
            }

            return string.Empty;
        }

        /// <summary>
        /// Maps each origin flag to its one-letter code. The condition is always added, because an
        /// empty selection is replaced by every code.
        /// </summary>
        private static string AplicarFiltroOrigem(AgendaVendedorContatosAgendadosPesquisaModel parametros)
        {
            var dicOrigem = new Dictionary<string, bool>()
            {
                {"M", parametros.OrigemManual},
                {"O", parametros.OrigemOficina},
                {"P", parametros.OrigemPecas},
                {"V", parametros.OrigemVeiculos},
                {"R", parametros.OrigemRevisao},
                {"T", parametros.OrigemTelefone},
                {"G", parametros.OrigemSeguro},
                {"C", parametros.OrigemConsorcio},
                {"K", parametros.OrigemAtualizacaoKm},
            };

            var origens = dicOrigem.Where(x => x.Value).Select(x => x.Key).ToList();

            // With no origin chosen, all nine codes are used. Contacts whose ORIGEM is NULL or
            // outside these codes are still excluded.
            parametros.InOrigem = origens.Any() ? origens : dicOrigem.Keys.ToList();

            return " AND CC.ORIGEM IN :InOrigem ";
        }

        #endregion

        /// <summary>
        /// Retorna a conferência realizada
        /// </summary>
        public string ExecutarConferencia(int empresa, int revenda, int usuario)
        {
            // The telephony check runs as the salesperson record linked to the user, which
            // AtualizaParametros looks up from the user id.
            CentralTelefonicaModulo centralTelefonicaModulo = new CentralTelefonicaModulo(new CentralTelefonicaConstructorModel()
            {
                Empresa = empresa,
                Revenda = revenda,
                UsuarioVendedor = usuario
            });

            // ConferenciaFunc runs on the module built with the user as salesperson. Its outcome
            // is not inspected, so the fixed message is returned whenever it finishes without
            // throwing.
            centralTelefonicaModulo.ConferenciaFunc();

            return "Conferência realizada";
        }

        /// <summary>
        /// Bloqueia ou desbloqueia um contato.
        /// Caso seja um desbloqueio por um usuário diferente do que bloqueou o contato, a chamada é ignorada.
        /// </summary>
        public void BloquearDesbloquearContato(int empresa, int revenda, int usuario, int contato, bool bloquear)
        {
            // Reads USU_BLOQUEIO_CONTATO of the contact as an int and treats it as the user who
            // last blocked it.
            int usuarioBloqueioPassado = new CacContatoModulo().ObterCampo<int>(empresa, revenda, contato, "USU_BLOQUEIO_CONTATO");
            // Only unblocking checks the user; a block request goes ahead no matter who holds the
            // current block. Example: after user 5 blocks, an unblock by user 7 returns here,
            // while a block by user 7 reaches the update.
            if (!bloquear && (usuario != usuarioBloqueioPassado))
            {
                // Não desbloqueia
                return;
            }

            // The update receives both the acting user and the bloquear flag, so one call serves
            // both blocking and unblocking.
            new CacContatoModulo().AtualizarBloqueioContato(empresa, revenda, contato, usuario, bloquear);
        }

        #endregion
    }
}
