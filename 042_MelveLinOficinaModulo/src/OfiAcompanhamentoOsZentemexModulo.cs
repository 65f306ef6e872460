/*
 * Reads service-order follow-up records from OFI_ACOMPANHAMENTO_OS_ZENTEMEX through the module's
 * DbContext. Listar returns every row for a company and dealer, and Obter narrows the same query
 * to one service order by adding NRO_OS. Both accept an optional open transaction and pass it
 * straight to the context, so a read can run inside the same transaction as the caller's earlier
 * work. Nothing here writes to the table.
 */
namespace MelveLin.Oficina.Modulo
{
    using System.Collections.Generic;
    using System.Data;
    using MelveLin.DTO.Models.Oficina.AcompanhamentoOsZentemexModel;
    using MelveLin.Infra;
    using MelveLin.Infra.Interfaces;
    using MelveLin.Infra.Modulos;

    /// <summary>
    /// Módulo de acompanhamento de OS para montadora ZENTEMEX.
    /// </summary>
    public class OfiAcompanhamentoOsZentemexModulo : BaseModulo
    {
        /// <summary>
        /// One constructor with a default argument covers both the parameterless and the injected
        /// case; leaving the argument out hands null to BaseModulo, just as the two-constructor
        /// pattern of the other modules does.
        /// </summary>
        public OfiAcompanhamentoOsZentemexModulo(IMelveLinDbContext dbContext = null)
            : base(dbContext)
        {
        }

        /// <summary>
        /// Obtem uma lista com os registro de OfiAcompanhamentoOsZentemex a partir dos parâmetros.
        /// </summary>
        /// <param name="empresa">Empresa.</param>
        /// <param name="revenda">Revenda.</param>
        /// <param name="transaction">Transação aberta.</param>
        /// <returns>Lista de OfiAcompanhamentoOsZentemex.</returns>
        public List<OfiAcompanhamentoOsZentemexModel> Listar(int empresa, int revenda, IDbTransaction transaction = null)
        {
            // Each column is aliased to a property name of OfiAcompanhamentoOsZentemexModel, so
            // the alias decides where a value lands, not the column name; EXCPLICA_CUSTO, for
            // example, is read into ExplicaCusto. The same column list appears again in Obter.
            // Adding, removing or renaming a column means changing both strings, or the two
            // methods will return differently filled models. Several steps are stored in separate
            // parts, such as the start hour and start date of the symptom check, or a responsible
            // person together with a date.
            var sql = @"SELECT EMPRESA AS Empresa, 
                                 REVENDA AS Revenda, 
                                 NRO_OS AS NroOs, 
                                 CONF_SINTOMA AS ConfSintoma, 
                                 CONF_SINTOMA_RESP_TEC AS ConfSintomaRespTec, 
                                 CONF_SINTOMA_INI_HORA AS ConfSintomaIniHora, 
                                 CONF_SINTOMA_INI_DATA AS ConfSintomaIniData, 
                                 CONF_SINTOMA_FIM_HORA AS ConfSintomaFimHora, 
                                 CONF_SINTOMA_FIM_DATA AS ConfSintomaFimData, 
                                 AUX_TEC_PLATAFORMA AS AuxTecPlataforma, 
                                 AUX_TEC_PLATAFORMA_ITEM AS AuxTecPlataformaItem, 
                                 VISITA_TEC_PLATAFORMA AS VisitaTecPlataforma, 
                                 VISITA_TEC_PLATAFORMA_ITEM AS VisitaTecPlataformaItem, 
                                 EMITE_PESQ_TECNICA AS EmitePesqTecnica, 
                                 EMITE_PESQ_TECNICA_ITEM AS EmitePesqTecnicaItem, 
                                 GARANTIA AS Garantia, 
                                 GARANTIA_ITEM AS GarantiaItem, 
                                 RESUL_DIAGNOSTICO_RESP AS ResulDiagnosticoResp, 
                                 RESUL_DIAGNOSTICO_RESP_DATA AS ResulDiagnosticoRespData, 
                                 OBS_SERV_REALIZADO_RESP AS ObsServRealizadoResp, 
                                 OBS_SERV_REALIZADO_RESP_DATA AS ObsServRealizadoRespData, 
                                 RESP_CONTROLE_QUALIDADE AS RespControleQualidade, 
                                 RESP_CONTROLE_QUALIDADE_DATA AS RespControleQualidadeData, 
                                 REVISA_DOCUMENTACAO AS RevisaDocumentacao, 
                                 CONFIRMA_COND_VEICULO AS ConfirmaCondVeiculo, 
                                 LIVRETE_PORTA_LUVAS AS LivretePortaLuvas, 
                                 SEPARA_PECAS_SUBS AS SeparaPecasSubs, 
                                 EXPLICA_SERVICO AS ExplicaServico, 
                                 EXCPLICA_CUSTO AS ExplicaCusto, 
                                 ACOMPANHA_CLIENTE AS AcompanhaCliente, 
                                 MOSTRA_PECAS AS MostraPecas, 
                                 RETIRA_CAPA AS RetiraCapa, 
                                 RESULTADO_ENTREGA AS ResultadoEntrega, 
                                 RESP_RESULTADO AS RespResultado, 
                                 DATA_RESULTADO AS DataResultado, 
                                 SOLICITACAO_RESP AS SolicitacaoResp, 
                                 SOLICITACAO_RESP_DATA AS SolicitacaoRespData, 
                                 DIAGNOSTICO1 AS Diagnostico1, 
                                 DIAGNOSTICO2 AS Diagnostico2, 
                                 DIAGNOSTICO3 AS Diagnostico3, 
                                 DIAGNOSTICO4 AS Diagnostico4, 
                                 DIAGNOSTICO5 AS Diagnostico5, 
                                 OBS_DESC_SERV1 AS ObsDescServ1, 
                                 OBS_DESC_SERV2 AS ObsDescServ2, 
                                 OBS_DESC_SERV3 AS ObsDescServ3, 
                                 OBS_DESC_SERV4 AS ObsDescServ4, 
                                 OBS_DESC_SERV5 AS ObsDescServ5, 
                                 TELEFONA_VEICULO_PRONTO AS TelefonaVeiculoPronto, 
                                 PRIMEIRO_CONTATO AS PrimeiroContato, 
                                 SEGUNDO_CONTATO AS SegundoContato
                            FROM OFI_ACOMPANHAMENTO_OS_ZENTEMEX
                           WHERE EMPRESA = :empresa
                             AND REVENDA = :revenda";

            // The named parameters :empresa and :revenda bind to the anonymous object's properties
            // of the same names; the trailing comma inside it is legal C#. The filter covers only
            // company and dealer, so the list can hold every service order of that dealer.
            return this.DbContext.ObterLista<OfiAcompanhamentoOsZentemexModel>(sql, new { empresa, revenda, }, transaction);
        }

        /// <summary>
        /// Obtem o registro de OfiAcompanhamentoOsZentemex a partir dos parâmetros.
        /// </summary>
        /// <param name="empresa">Empresa.</param>
        /// <param name="revenda">Revenda.</param>
        /// <param name="nroOs">Número da Os.</param>
        /// <param name="transaction">Transação aberta.</param>
        /// <returns>Entidade OfiAcompanhamentoOsZentemex.</returns>
        public OfiAcompanhamentoOsZentemexModel Obter(int empresa, int revenda, int nroOs, IDbTransaction transaction = null)
        {
            // Uses the same projection as Listar plus an NRO_OS condition, and Obter maps the
            // result into a single model. With empresa 1, revenda 2 and nroOs 500, only the
            // follow-up record of order 500 at that dealer is read.
            var sql = @"SELECT EMPRESA AS Empresa, 
                                 REVENDA AS Revenda, 
                                 NRO_OS AS NroOs, 
                                 CONF_SINTOMA AS ConfSintoma, 
                                 CONF_SINTOMA_RESP_TEC AS ConfSintomaRespTec, 
                                 CONF_SINTOMA_INI_HORA AS ConfSintomaIniHora, 
                                 CONF_SINTOMA_INI_DATA AS ConfSintomaIniData, 
                                 CONF_SINTOMA_FIM_HORA AS ConfSintomaFimHora, 
                                 CONF_SINTOMA_FIM_DATA AS ConfSintomaFimData, 
                                 AUX_TEC_PLATAFORMA AS AuxTecPlataforma, 
                                 AUX_TEC_PLATAFORMA_ITEM AS AuxTecPlataformaItem, 
                                 VISITA_TEC_PLATAFORMA AS VisitaTecPlataforma, 
                                 VISITA_TEC_PLATAFORMA_ITEM AS VisitaTecPlataformaItem, 
                                 EMITE_PESQ_TECNICA AS EmitePesqTecnica, 
                                 EMITE_PESQ_TECNICA_ITEM AS EmitePesqTecnicaItem, 
                                 GARANTIA AS Garantia, 
                                 GARANTIA_ITEM AS GarantiaItem, 
                                 RESUL_DIAGNOSTICO_RESP AS ResulDiagnosticoResp, 
                                 RESUL_DIAGNOSTICO_RESP_DATA AS ResulDiagnosticoRespData, 
                                 OBS_SERV_REALIZADO_RESP AS ObsServRealizadoResp, 
                                 OBS_SERV_REALIZADO_RESP_DATA AS ObsServRealizadoRespData, 
                                 RESP_CONTROLE_QUALIDADE AS RespControleQualidade, 
                                 RESP_CONTROLE_QUALIDADE_DATA AS RespControleQualidadeData, 
                                 REVISA_DOCUMENTACAO AS RevisaDocumentacao, 
                                 CONFIRMA_COND_VEICULO AS ConfirmaCondVeiculo, 
                                 LIVRETE_PORTA_LUVAS AS LivretePortaLuvas, 
                                 SEPARA_PECAS_SUBS AS SeparaPecasSubs, 
                                 EXPLICA_SERVICO AS ExplicaServico, 
                                 EXCPLICA_CUSTO AS ExplicaCusto, 
                                 ACOMPANHA_CLIENTE AS AcompanhaCliente, 
                                 MOSTRA_PECAS AS MostraPecas, 
                                 RETIRA_CAPA AS RetiraCapa, 
                                 RESULTADO_ENTREGA AS ResultadoEntrega, 
                                 RESP_RESULTADO AS RespResultado, 
                                 DATA_RESULTADO AS DataResultado, 
                                 SOLICITACAO_RESP AS SolicitacaoResp, 
                                 SOLICITACAO_RESP_DATA AS SolicitacaoRespData, 
                                 DIAGNOSTICO1 AS Diagnostico1, 
                                 DIAGNOSTICO2 AS Diagnostico2, 
                                 DIAGNOSTICO3 AS Diagnostico3, 
                                 DIAGNOSTICO4 AS Diagnostico4, 
                                 DIAGNOSTICO5 AS Diagnostico5, 
                                 OBS_DESC_SERV1 AS ObsDescServ1, 
                                 OBS_DESC_SERV2 AS ObsDescServ2, 
                                 OBS_DESC_SERV3 AS ObsDescServ3, 
                                 OBS_DESC_SERV4 AS ObsDescServ4, 
                                 OBS_DESC_SERV5 AS ObsDescServ5, 
                                 TELEFONA_VEICULO_PRONTO AS TelefonaVeiculoPronto, 
                                 PRIMEIRO_CONTATO AS PrimeiroContato, 
                                 SEGUNDO_CONTATO AS SegundoContato
                            FROM OFI_ACOMPANHAMENTO_OS_ZENTEMEX
                           WHERE EMPRESA = :empresa
                             AND REVENDA = :revenda
                             AND NRO_OS = :nroOs";

            // nroOs joins empresa and revenda in the anonymous object so that :nroOs has a value
            // to bind. The transaction is passed on unchanged; when the caller gives none, the
            // default null is what reaches the context.
            return this.DbContext.Obter<OfiAcompanhamentoOsZentemexModel>(sql, new { empresa, revenda, nroOs }, transaction);
        }
    }
}
