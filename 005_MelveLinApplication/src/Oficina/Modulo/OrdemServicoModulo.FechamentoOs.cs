/*
 * Decides whether saving a service order needs a reason for a changed date, and closes a service
 * order along with its CRM records. ValidaSalvaOs compares the stored promised and planned-start
 * dates with the incoming ones and checks the MotivoDtaPrometida parameter. FechamentoOs loads the
 * order and, if it has a contact, first moves that contact's non-cancelled requests, quotes and
 * attendances to situation 9. It then closes the contact, adds a providence record, closes the
 * order, and updates pending parts and any revision contract. For brand "SCA" it also queues the
 * order for sending. Every write gets the same optional dbTransaction.
 */
using System.Data;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulo;
using MelveLin.Utils;

namespace MelveLin.Application.Oficina.Modulo;

public partial class OrdemServicoModulo : BaseModulo, IOrdemServicoModulo
{
    /// <summary>
    /// Only reports what the caller must do and writes nothing; the result keeps its defaults
    /// unless a date changed and the parameter is 'S'.
    /// </summary>
    public ValidaSalvaOsResult ValidaSalvaOs(ValidaSalvaOsRequest request)
    {
        var validaSalvaOsResult = new ValidaSalvaOsResult();
        
        var dadosParametro = new OfiParametroModulo()
            .ObterRegistroOfiParametro(request.Empresa, request.Revenda);
        
        var ofiOrdemServicoModulo = new OfiOrdemServicoModulo();
        var dadosOs = ofiOrdemServicoModulo
            .ObterOrdemServicoSimplificado(request.Empresa, request.Revenda, request.NroOs);

        // Caso a DtaPrometida ou a DtaPrevistaIniServico estejam diferentes, 
        // Verifica o campo MotivoDtaPrometida a configuração do Motivo para DataPrometida na tela de Configurações Gerais.
        if (dadosOs.DtaPrometida != request.DadosOfiOrdemServico.DtaPrometida ||
            dadosOs.DtaPrevistaIniServico != request.DadosOfiOrdemServico.DtaPrevistaIniServico)
        {
            // Any MotivoDtaPrometida value other than 'S' leaves AbrirTelaSelecionaMotivo false
            // even when the dates differ.
            switch (dadosParametro.MotivoDtaPrometida)
            {
                case 'S':
                    validaSalvaOsResult.AbrirTelaSelecionaMotivo = true;
                    break;
            }
        }

        return validaSalvaOsResult;
    }
    
    /// <summary>
    /// Returns true only when every step finishes; an order without a contact returns false before
    /// any write.
    /// </summary>
    public bool FechamentoOs(int empresa, int revenda, int nroOs, IDbTransaction dbTransaction = null)
    {
        var marca = new GerRevendaModulo(empresa, revenda).Marca;
        var ofiOrdemServicoModulo = new OfiOrdemServicoModulo(DbContext);
        var dadosOs = ofiOrdemServicoModulo.ObterOrdemServicoSimplificado(empresa, revenda, nroOs, dbTransaction);
        var contato = dadosOs.Contato;
        var servicoInterno = dadosOs.ServicoInterno;
        var servicoExterno = dadosOs.ServicoExterno;
        var servicoRevisao = dadosOs.ServicoRevisao;
        var servicoGarantia = dadosOs.ServicoGarantia;
        var servicoPmsScania = dadosOs.ServicoPmsScania;
        var situacaoFranquia = dadosOs.SituacaoFranquia;
        
        // The contact keys every later query and update, so a zero or negative contact stops the
        // closing here.
        if (contato <= 0)
            return false;
        
        try
        {
            // These three updates use the contact rather than nroOs, so every non-cancelled
            // request, quote and attendance of that contact gets situation 9.
            var ofiSolicitacaoModulo = new OfiSolicitacaoModulo(DbContext);
            ofiSolicitacaoModulo
                .AlteraSituacaoSolicitacaoNaoCancelada(empresa, revenda, contato, 9, dbTransaction);
            
            var ofiOrcamentoModulo = new OfiOrcamentoModulo(DbContext);
            ofiOrcamentoModulo.AlteraSituacaoOrcamentoNaoCancelada(empresa, revenda, contato, 9, dbTransaction);
            
            var ofiAtendimentoModulo = new OfiAtendimentoModulo(DbContext);
            ofiAtendimentoModulo.AlteraSituacaoAtendimentoNaoCancelada(empresa, revenda, contato, 9, dbTransaction);
            
            //Cria registro na cac_providencia
            var cacProvidenciaModulo = new CacProvidenciaModulo(DbContext);
            // The new providence number is the contact's highest plus one. A maximum of 4 gives 5,
            // and a contact with no providences gets 1.
            var providencia = (cacProvidenciaModulo.ObtemMaximoProvidencia(empresa, revenda, contato, dbTransaction) ?? 0);
            providencia++;

            var cacContatoModulo = new CacContatoModulo(DbContext);
            var dadosContatoOs = cacContatoModulo.ObterDetalheCacContato(empresa, revenda, contato, dbTransaction);
            // If the contact details come back null, both the user and the contact form fall back
            // to 0 on the providence record.
            var codUsuario = dadosContatoOs?.UsuarioAbriu ?? 0;
            var formaContato = dadosContatoOs?.FormaContato ?? 0;
            cacContatoModulo.AtualizaContatoFechamento(empresa, revenda, contato, (char) CacContatoEnumModel.StatusContatoEnum.F,
                nroOs, DateTime.Now.Date, dbTransaction);
            
            var cacProvidenciaCompletaModel = new CacProvidenciaCompletaModel
            {
                Empresa = empresa,
                Revenda = revenda,
                Contato = contato,
                Providencia = providencia,
                Usuario = codUsuario,
                FormaContato = formaContato,
                TipoProvidencia = (char) CacProvidenciaEnumModel.TipoProvidenciaEnum.F,
                SubTipoProvidencia = (char) CacProvidenciaEnumModel.SubTipoProvidenciaEnum.R,
                DtaProvidencia = DateTime.Now.Date,
                DesProvidencia = "VENDA OFICINA",
                AtivoPassivo = (char) CacProvidenciaEnumModel.AtivoPassivoEnum.P,
                UsuarioEncaminhado = codUsuario
            };
            cacProvidenciaModulo.CriaRegistroCacProvidencia(cacProvidenciaCompletaModel, dbTransaction);
            // The order closes with situation 9 unless the brand is "SCA" and the contact still
            // has a pending PMS request, which gives 8.
            int situacaoOs = 9;
            if (marca == "SCA" && ofiSolicitacaoModulo.ExisteSolicitacaoOsPmsPendenteFc(empresa, revenda, contato, dbTransaction))
            {
                situacaoOs = 8;
            }
            // The service flags come from the order loaded at the start. A null ServicoPmsScania
            // is sent as 0.
            ofiOrdemServicoModulo.FechaOrdemServico(new FechaOrdemServicoRequest
            {
                Empresa = empresa,
                Revenda = revenda,
                NroOs = nroOs,
                ServicoInterno = servicoInterno,
                ServicoExterno = servicoExterno,
                ServicoRevisao = servicoRevisao,
                ServicoGarantia = servicoGarantia,
                ServicoPmsScania = servicoPmsScania ?? 0,
                SituacaoFranquia = situacaoFranquia,
                SituacaoOs = situacaoOs
            }, dbTransaction);
            
            // atualiza PEN_STATUS_PROVIDENCIA da OFI_PECA_PENDENTE
            ofiPecaPendenteModulo.AlteraStatusProvidenciaItemNaoCancelado(empresa, revenda, nroOs, 
                '9', dbTransaction);

            //Atualiza o status do contrato final de atendimento, passando os campos cliente faturamento, chassi e o numero do contrato final 
            var consultaContratoFinalizacaoModel = ofiAtendimentoModulo.ConsultaContratoFinalizacao(empresa, revenda, contato, dbTransaction);
            // A revision contract is marked "FI" only when the attendance lookup finds one for
            // this contact.
            if (consultaContratoFinalizacaoModel != null)
            {
                new OfiContratoRevisaoModulo(DbContext).AtualizaStatusContratoRevisao(empresa, revenda, 
                    consultaContratoFinalizacaoModel.ClienteFaturamento, consultaContratoFinalizacaoModel.Chassi, consultaContratoFinalizacaoModel.ContratoRevisao,
                    "FI", dbTransaction);
            }
            // Only "SCA" orders get a send-queue entry, with event 'O' and action 3. The item
            // fields stay empty because the entry refers to the whole order.
            if (marca == "SCA")
            {
                var scaOsEnviarService = new ScaOsEnviarService(DbContext);
                scaOsEnviarService.GravaFilaOSEnviar(new ScaOsEnviarRequest()
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    Contato = contato,
                    NroOs = nroOs,
                    Evento = 'O',
                    Acao = 3,
                    NroSolicitacao = 0,
                    NroLancamento = 0,
                    DesItemEstoque = "",
                    ItemEstoquePub = "",
                    Quantidade = 0d
                }, dbTransaction);
            }

            // Reached only when no step threw.
            return true;
        }
        catch
        {
            // The exception is swallowed and not rethrown. The caller sees only false and decides
            // what to do with dbTransaction and any writes already made.
            return false;
        }
    }

}
