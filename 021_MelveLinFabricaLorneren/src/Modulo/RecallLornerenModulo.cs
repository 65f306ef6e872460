using System;
using System.Collections.Generic;
using System.Threading;
using MelveLin.DTO.Models.Fabrica.Lorneren;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Utils.Enums;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.Lorneren.Modulo
{
    /// <summary>
    /// Módulo utilizado para integração com o Recall da Lorneren.
    /// </summary>
    public class RecallLornerenModulo : BaseModulo
    {
        #region Construtores
        /// <summary>
        /// Construtor
        /// </summary>
        public RecallLornerenModulo() : this(null)
        {

        }

        /// <summary>
        /// Construtor
        /// </summary>
        public RecallLornerenModulo(int pEmpresa, int pRevenda) : this(pEmpresa, pRevenda, null)
        {

        }

        /// <summary>
        /// Construtor
        /// </summary>
        public RecallLornerenModulo(int pEmpresa, int pRevenda, IMelveLinDbContext dbContext) : base(dbContext)
        {
            // Validation runs once at construction; this constructor throws when the dealership is
            // missing or not Lorneren.
            ParametrosValidos = VerificaParametros(pEmpresa, pRevenda);
        }

        /// <summary>
        /// Construtor
        /// </summary>
        /// <param name="dbContext">Passou o dbContext para conexão</param>
        public RecallLornerenModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        #endregion
        /// <summary>
        /// Null means not yet checked; VerificaParametros caches its result here and sets Parametro
        /// as a side effect.
        /// </summary>
        private bool? ParametrosValidos;
        /// <summary>
        /// Number of one-second polls, so the wait for the reply is at most about 20 seconds.
        /// </summary>
        private const int TIME_OUT = 20;
        /// <summary>
        /// Returned when no lookup was possible or no reply arrived in time; ObterLista turns it
        /// into null.
        /// </summary>
        private const string STATUS_VAZIO = "9999";
        /// <summary>
        /// The only status that lets the campaign list be read; any other non-empty status is
        /// looked up as an inconsistency.
        /// </summary>
        private const string STATUS_SUCESSO = "0CR";
        /// <summary>
        /// Filled only by VerificaParametros; methods that read it rely on that having run first.
        /// </summary>
        private HonParametroRecallModel Parametro;

        /// <summary>
        /// Throws when the dealership is missing or is not Lorneren; returns false when the recall
        /// settings are incomplete or the brand type is not "A" or "C".
        /// </summary>
        private bool VerificaParametros(int pEmpresa, int pRevenda)
        {
            // Once cached, later calls with another empresa and revenda return the first answer
            // without checking again.
            if (ParametrosValidos == null)
            {
                // Looked up through the shared DbContext so it uses the same connection as the
                // module.
                var parametrosRevenda = new GerRevendaModulo(DbContext).ObterDadosMarca(pEmpresa, pRevenda);

                if (parametrosRevenda == null)
                {
                    throw new BeltaroException($"[Erro 2008] Revenda não encontrada. Código [{pEmpresa}.{pRevenda}]");
                }

                // The arguments are in the opposite order from UtilizaMyLorneren's call to
                // VerificaMarca.
                if (FENLEMEXMarcas.VerificaMarca("HOND", parametrosRevenda.Marca))
                {
                    // Only brand types "A" and "C" may query recall.
                    var usuarioElmusAutorizado = parametrosRevenda.TipoMarca == "A" ||
                                           parametrosRevenda.TipoMarca == "C";

                    // Parametro is kept even when incomplete, so it may hold a row whose NumOpcao
                    // or NumeroDn is null while ParametrosValidos is false.
                    Parametro = new HonParametroModulo().ObterDadosRecall(pEmpresa, pRevenda);
                    // Both numeric fields are required because ConsultaRecall casts them to int.
                    ParametrosValidos = (
                        Parametro != null && Parametro.NumOpcao != null && Parametro.NumeroDn != null &&
                        usuarioElmusAutorizado
                    );
                }
                else
                {
                    // A non-Lorneren dealership is an error, not just an invalid configuration.
                    throw new BeltaroException($"A revenda [{pEmpresa}.{pRevenda}] não possui a marca Lorneren.");
                }
            }

            // Always set by this point, because every path either assigns it or throws.
            return ParametrosValidos.Value;
        }

        /// <summary>
        /// Retorna uma lista com os serviços de recall do veículo.
        /// </summary>
        /// <param name="pEmpresa">Empresa</param>
        /// <param name="pRevenda">Revenda</param>
        /// <param name="pChassi">Chassi</param>
        /// <param name="pContato">Contato do cliente.</param>
        /// <returns>Uma lista com os serviços de recall do veículo.</returns>
        public List<IntRecallVeiculoModel> ObterLista(int pEmpresa, int pRevenda, string pChassi, long? pContato = null)
        {
            // Blocks the calling thread for up to TIME_OUT seconds while waiting for the reply.
            string status = ConsultaRecall(pEmpresa, pRevenda, pChassi);

            // Null, not an empty list, means no chassis, invalid settings or no reply in time.
            if (status == STATUS_VAZIO)
                return null;

            // Any status other than success is shown to the user with the description stored for
            // that code.
            if (status != STATUS_SUCESSO)
            {
                var inconsistencia = new HonInconsistenciaRecallModulo().ObterDescricao(status);
                throw new BeltaroException($"Inconsistência: {inconsistencia}");
            }

            // The list is read only after a successful status, so it reflects the latest reply for
            // this chassis.
            var listaRecall = new IntRecallVeiculoModulo().ObterLista(pChassi);

            // A missing or zero contact returns every campaign without filtering by past requests.
            if (pContato.GetValueOrDefault(0) == 0)
                return listaRecall;

            // Checked only when filtering is needed, because the service type is used only to
            // match existing requests.
            if (string.IsNullOrEmpty(Parametro.TipoServicoOsRecall))
                throw new BeltaroException("[Erro 2703] Tipo de Serviço para Recall Não Informado! Acesse o menu 'Fabrica.exe > Fábrica > Lorneren > Parâmetros (42755) > aba Recall' e selecione um tipo de serviço.");

            var solicitacaoModulo = new OfiSolicitacaoModulo();

            // Campaigns are matched to existing requests by their description text, so a changed
            // description is no longer recognized as already requested.
            // Recall campaigns are warranty work, so their requests carry the warranty service type.
            listaRecall.RemoveAll(recall => solicitacaoModulo.ExisteRegistroPelaDescricao(
                pEmpresa, pRevenda, (long)pContato, recall.Descricao, Convert.ToChar(TipoServicoOficinaEnum.Garantia.ObterDescricao()),
                Parametro.TipoServicoOsRecall, true)
            );

            return listaRecall;
        }
        private string ConsultaRecall(int pEmpresa, int pRevenda, string pChassi)
        {
            // verificar se o Chassi foi informado e retornar o status recebido pela Lorneren 
            if (string.IsNullOrEmpty(pChassi) || !VerificaParametros(pEmpresa, pRevenda))
            {
                // No record is written and no wait happens in this case.
                return STATUS_VAZIO;
            }

            // inserir registro na  tabela INT_CHAMADA_RECALL 
            var intChamadaRecallModulo = new IntChamadaRecallModulo(DbContext);

            // Existing rows are reused so each chassis keeps a single pending request.
            if (intChamadaRecallModulo.ExisteRegistro(pChassi))
            {
                // Passing Parametro avoids reading the settings again; the row's status is cleared
                // to pending.
                intChamadaRecallModulo.AlteraParaConsultaRecall(
                    pChassi, pEmpresa, pRevenda, Parametro
                );
            }
            else
            {
                // The casts are safe only because VerificaParametros required NumOpcao and
                // NumeroDn to be non-null.
                var intChamadaRecall = new IntChamadaRecallModel
                {
                    Chassi = pChassi,
                    ChaveAcesso = Parametro.ChaveAcesso,
                    NumOpcao = Convert.ToInt32(Parametro.NumOpcao),
                    NumeroDn = (int)Parametro.NumeroDn,
                    StatusConsistencia = null,
                };
                // Written without a transaction, so the request is visible to the reader of
                // INT_CHAMADA_RECALL straight away.
                intChamadaRecallModulo.Insere(intChamadaRecall);
            }

            // Polls the same row that was just reset or inserted.
            return ConsultaRecall(pChassi, ref intChamadaRecallModulo);
        }

        private string ConsultaRecall(string pChassi, ref IntChamadaRecallModulo intChamadaRecallModulo)
        {
            // Checks immediately, then sleeps one second between attempts; 20 attempts give
            // roughly 20 seconds of waiting.
            for (int i = 0; i < TIME_OUT; i++)
            {
                var wStatusIntegracao = intChamadaRecallModulo.ObterStatusConsistencia(pChassi);
                // Any non-empty status ends the wait, whether it is success or an inconsistency
                // code.
                if (!string.IsNullOrEmpty(wStatusIntegracao))
                {
                    return wStatusIntegracao;
                }

                // Blocks the thread; in a request handler this holds the thread for the whole
                // wait.
                Thread.Sleep(1000);
            }

            // The pending row is left in place, so a later call resets it and waits again.
            return STATUS_VAZIO;
        }
    }
}
