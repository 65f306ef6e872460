/*
 * Returns the conversion follow-up records in OFI_FICHA_CONVERSAO_ACOMP_OS for one chassis. The
 * database turns each flag column into display text before the row reaches ConsultaPorChassiModel.
 * The class has a single read query and keeps no state beyond the context handed to the base
 * class.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using FichaConversaoAcompOsModel = MelveLin.DTO.Models.Oficina.FichaConversaoAcompOsModel;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Read-only access to the table: it issues no INSERT, UPDATE or DELETE.
    /// </summary>
    public class OfiFichaConversaoAcompOsModulo : BaseModulo
    {
        public OfiFichaConversaoAcompOsModulo(IMelveLinDbContext dbContext = null)
           : base(dbContext)
        { }

        /// <summary>
        /// The chassis is compared by equality, so it must match exactly. A null chassi binds NULL
        /// and, under SQL comparison rules, matches no row. There is no ORDER BY, so rows come back
        /// in whatever order the database returns.
        /// </summary>
        public IEnumerable<FichaConversaoAcompOsModel.ConsultaPorChassiModel> ListarPorChassi(string chassi)
        {
            // Each CASE maps only the value 'S' to 'Sim'. 'N', any other code and NULL all become
            // 'Não', so RECORRENCIA 'S' yields 'Sim' while RECORRENCIA null yields 'Não'. An unset
            // flag therefore looks the same as an explicit no. ITENS_EMITE_RELATORIO gets this
            // same mapping, while the other ITENS_ columns, the agent columns and the dates are
            // returned raw. Changing a CASE changes the text shown for every record of the
            // chassis.
            var sql = @"SELECT NRO_OS NroOs,
                                 CHASSI Chassi,
                                 CASE RECORRENCIA WHEN 'S' THEN 'Sim' ELSE 'Não'
                                 END Recorrencia,
                                 ITENS_RECORRENTES ItensRecorrentes,
                                 DETALHES Detalhes,
                                 AGENTE_DIAG AgenteDiag,
                                 DTA_INICIAL DtaInicial,
                                 DTA_TERMINO DtaTermino,
                                 CASE DIFICULDADE WHEN 'S' THEN 'Sim' ELSE 'Não'
                                 END Dificuldade,
                                 ITENS_DIFICULDADE ItensDificuldade,
                                 AGENTE_STATUS AgenteStatus,
                                 DTA_STATUS_VEICULO DtaStatusVeiculo,
                                 CASE PROVER_AUXILIO_TECNICO WHEN 'S' THEN 'Sim' ELSE 'Não'
                                 END ProverAuxilioTecnico,
                                 ITENS_PROVER_AUXILIO ItensProverAuxilio,
                                 CASE VISITA_TECNICA WHEN 'S' THEN 'Sim' ELSE 'Não'
                                 END VisitaTecnica,
                                 ITENS_VISITA_TECNICA ItensVisitaTecnica,
                                 AGENTE_SOLICITACAO AgenteSolicitacao,
                                 DTA_SOLICITACAO DtaSolicitacao,
                                 CASE EMITE_RELATORIO WHEN 'S' THEN 'Sim' ELSE 'Não'
                                 END EmiteRelatorio,
                                 CASE ITENS_EMITE_RELATORIO WHEN 'S' THEN 'Sim' ELSE 'Não'
                                 END ItensEmiteRelatorio,
                                 CASE GARANTIA WHEN 'S' THEN 'Sim' ELSE 'Não'
                                 END Garantia,
                                 ITENS_GARANTIA ItensGarantia,
                                 AGENTE_RELATORIO AgenteRelatorio,
                                 DTA_DO_RELATORIO DtaDoRelatorio,
                                 AGENDA_SERVICO AgendaServico,
                                 DTA_SERVICO DtaServico,
                                 CASE VER_SOLICITACAO_CLIENTE WHEN 'S' THEN 'Sim' ELSE 'Não'
                                 END VerSolicitacaoCliente,
                                 CASE VER_PREENCHIMENTO WHEN 'S' THEN 'Sim' ELSE 'Não'
                                 END VerPreenchimento,
                                 AGENTE_QUALIDADE AgenteQualidade,
                                 DTA_QUALIDADE DtaQualidade,
                                 CASE REVISAR_DOCUMENTACAO WHEN 'S' THEN 'Sim' ELSE 'Não'
                                 END RevisarDocumentacao,
                                 CASE CONFERE_CONDICAO WHEN 'S' THEN 'Sim' ELSE 'Não'
                                 END ConfereCondicao,
                                 CASE LIBRETE_PORTA_LUVAS WHEN 'S' THEN 'Sim' ELSE 'Não'
                                 END LibretePortaLuvas,
                                 CASE SEPARA_PECA_SUBSTITUIDA WHEN 'S' THEN 'Sim' ELSE 'Não'
                                 END SeparaPecaSubstituida,
                                 CASE TELEFONAR WHEN 'S' THEN 'Sim' ELSE 'Não'
                                 END Telefonar,
                                 DTA_PRIMEIRO_CONTATO DtaPrimeiroContato,
                                 DTA_SEGUNDO_CONTATO DtaSegundoContato,
                                 CASE EXPLICA_SERVICO WHEN 'S' THEN 'Sim' ELSE 'Não'
                                 END ExplicaServico,
                                 CASE EXPLICA_CUSTO WHEN 'S' THEN 'Sim' ELSE 'Não'
                                 END ExplicaCusto,
                                 CASE ACOMPANHAMENTO_CLIENTE WHEN 'S' THEN 'Sim' ELSE 'Não'
                                 END AcompanhamentoCliente,
                                 CASE MOSTRA_PECA_SUBSTITUIDA WHEN 'S' THEN 'Sim' ELSE 'Não'
                                 END MostraPecaSubstituida,
                                 CASE RETIRA_CAPA WHEN 'S' THEN 'Sim' ELSE 'Não'
                                 END RetiraCapa,
                                 RESULTADO Resultado,
                                 AGENTE_ENTREGA AgenteEntrega,
                                 DTA_ENTREGA DtaEntrega
                            FROM OFI_FICHA_CONVERSAO_ACOMP_OS
                           WHERE CHASSI = :chassi";

            // chassi is the only parameter, and the anonymous object's property name matches the
            // :chassi placeholder.
            return this.DbContext.ObterLista<FichaConversaoAcompOsModel.ConsultaPorChassiModel>(sql, new { chassi });
        }
    }
}
