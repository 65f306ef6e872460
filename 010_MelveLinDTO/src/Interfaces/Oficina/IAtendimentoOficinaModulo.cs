/*
 * Declares workshop-attendance operations: splitting a mechanic's schedule, adding requested parts
 * and services to an attendance, refreshing the schedule reminder and deleting a receptive-flow
 * schedule. The part, service and reminder members accept an optional transaction, so callers can
 * group them in one unit of work. The split and the schedule deletion take no transaction and
 * return a string.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Results.Oficina.Atendimento;
using System.Data.Common;
using System.Data;

namespace MelveLin.DTO.Interfaces.Oficina
{
    public interface IAtendimentoOficinaModulo
    {

        string DividirAgendamentoMecanico(DividirAgendamentoMecanicoRequest request);

        /// <summary>
        /// By default the optional arguments mean no transaction, no budget use and no origin code,
        /// since the default of int? is null. The inserted part comes back as an
        /// OfiPecaSolicitadaModel.
        /// </summary>
        OfiPecaSolicitadaModel InserirPecaAtendimentoOfi(OfiPecaSolicitadaInsereModel peca,
                                                         DbTransaction dbTransaction = null,
                                                         bool usaOrcamento = false,
                                                         int? codigoOrigem = default);

        /// <summary>
        /// isAutoshop and isPromoBeltaro both default to true, so callers who leave them out get
        /// that behaviour.
        /// </summary>
        ManutencaoAtendimentoServicosItem InserirServico(ManutencaoAtendimentoServicosItem servico,
                                                         DbTransaction transaction = null,
                                                         bool isAutoshop = true,
                                                         bool isPromoBeltaro = true);

        /// <summary>
        /// Keyed by company, branch and contact. It returns nothing, so the caller learns of
        /// success only through the absence of an exception.
        /// </summary>
        void AtualizaLembrarAgendamento(int empresa,
                                        int revenda,
                                        long contato,
                                        IDbTransaction transaction = null);

        /// <summary>
        /// Takes the exclusion reason, the user and a contact-form code as ints. Unlike the insert
        /// members, it has no transaction parameter.
        /// </summary>
        string ExcluirAgendamentoFluxoReceptivoOficina(
            int empresa,
            int revenda,
            long contato,
            int motivoExclusao,
            int usuario,
            int pformaContato);
    }
}
