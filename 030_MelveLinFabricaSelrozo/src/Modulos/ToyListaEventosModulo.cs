/*
 * Queues vehicle events in TOY_LISTA_EVENTOS and stores related payloads in TOY_LISTA_EVENTOS_XML.
 * ValidaSituacaoVeiculo checks the dealer brand, the vehicle's new/used flag and its entry
 * invoice, then picks the FSP or CFP event. Both events go through GravarToyListaEventos with
 * status "P". Each table gets its next ID as MAX(ID)+1 under its own static lock, so the ID read
 * and the insert are serialized only within this process. AtualizaStatusEventosAnteriores sets
 * status 'O' on earlier rows of the same company, dealer and event.
 */
using MelveLin.DTO.Interfaces.Fabrica.Selrozo;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Veiculo.Modulo;
using System;
using static MelveLin.Utils.CNPComponentes.StringExtensionMethods;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    public partial class ToyListaEventosModulo : BaseModulo, IToyListaEventosModulo
    {
        public ToyListaEventosModulo(IMelveLinDbContext dbContext = null)
     : base(dbContext)
        { }

        /// <summary>
        /// Static, so every instance shares one lock for this table's ID sequence.
        /// </summary>
        private static readonly object travaProximoId = new object();

        public int GravarToyListaEventos(ToyListaEventosModel model)
        {
            try
            {
                // The lock covers both the MAX(ID)+1 read and the insert, so two threads cannot
                // both compute the same ID before either row exists.
                lock (travaProximoId)
                {
                model.Id = BuscaProximoID();
                // Caps DescErro at 300 characters before it is bound to DESC_ERRO.
                model.DescErro = model.DescErro.Truncate(300);

                // Each :Name placeholder matches a model property name, so a renamed property must
                // also be renamed here.
                string query = @"insert into TOY_LISTA_EVENTOS ( ID,  EMPRESA,  REVENDA,  CONTATO,  FICHA,  EVENTO,  DTA_EVENTO, DTA_PRIMEIRO_ENVIO, DTA_ULTIMO_ENVIO, STATUS,  TENTATIVAS,  COD_ERRO, DESC_ERRO, CHASSI,  ID_ATIVIDADE, ID_USUARIO)
                                                       values(:Id, :Empresa, :Revenda, :Contato, :Ficha, :Evento, :DtaEvento, :DtaPrimeiroEnvio,  :DtaUltimoEnvio,  :Status, :Tentativas, :CodErro, :DescErro, :Chassi, :IdAtividade, :IdUsuario)";

                Conexao.GetInstance().Execute(query, model);

                // The new ID is both written into the caller's model and returned.
                return model.Id;
                }
            }
            catch (Exception ex)
            {
                // Only the original message text is kept in the rethrown exception; the inner
                // exception is not attached.
                throw new Exception("Falha ao gravar a tabela TOY_LISTA_EVENTOS. " + ex.Message);
            }
        }

        private int BuscaProximoID()
        {
            try
            {
                // Next ID is one past the current maximum, starting at 1 on an empty table (empty:
                // 1; max 41: 42). The read and the later insert are separate statements; the caller
                // holds a lock across both so writers in this process do not obtain the same ID.
                return Conexao.GetInstance().GetData(@"select coalesce(MAX(ID), 0) + 1 as ID from TOY_LISTA_EVENTOS").Tables[0].Rows[0][0].ToString().ToInt();
            }
            catch (Exception ex)
            {
                throw new Exception("Falha ao Buscar próximo ID da tabela TOY_LISTA_EVENTOS. " + ex.Message);
            }
        }

        public void AtualizaStatusEventosAnteriores(ToyListaEventosAtualizaStatusModel model)
        {
            // The cutoff is strict. With pending rows 5 and 7 and :Id = 9, rows 5 and 7 become 'O'
            // and row 9 keeps its status. Rows already 'O' are not touched.
            string query = $@" update TOY_LISTA_EVENTOS set STATUS = 'O' where EMPRESA = :Empresa and REVENDA = :Revenda and EVENTO = :Evento and STATUS <> 'O' and ID < :Id";
            Conexao.GetInstance().Execute(query, model);
        }

        public void ValidaSituacaoVeiculo(ValidaSituacaoVeiculoRequest request)
        {
            // The vehicle is loaded before the brand check, so the lookup runs even for dealers
            // that later return early.
            VeiVeiculoModel veiculoModel = new VeiVeiculoModulo().ObterVeiculo(request.Empresa, request.Veiculo);

            // The guards run in order. Any failed check returns without queuing an event.
            if (new GerRevendaModulo(request.Empresa, request.Revenda).Marca != "TOYO")
                return;

            if (veiculoModel.NovoUsado != 'N')
                return;

            // Both the entry invoice number and its series must be present.
            if (!veiculoModel.NumeroNotaNfentrada.HasValue || string.IsNullOrEmpty(veiculoModel.SerieNotaNfentrada))
                return;

            // Only "IM" queues FSP. Any other Situacao, including null, queues CFP.
            if (request.Situacao == "IM")
                GeraEventoSaveRetailWithoutOrder(request);
            else
                GeraEventoRevertRetailWithoutOrder(request);
        }

        /// <summary>
        /// Queues the FSP event (Fatura sem Pedido: retail sale without a factory order) for the
        /// vehicle's chassis, pending until the event sender posts it.
        /// </summary>
        public void GeraEventoSaveRetailWithoutOrder(ValidaSituacaoVeiculoRequest request)
        {
            GravaEventoRetailWithoutOrder(request, "FSP");
        }

        /// <summary>
        /// Queues the CFP event (Cancelamento de Fatura sem Pedido), reverting an earlier FSP.
        /// </summary>
        public void GeraEventoRevertRetailWithoutOrder(ValidaSituacaoVeiculoRequest request)
        {
            GravaEventoRetailWithoutOrder(request, "CFP");
        }

        private void GravaEventoRetailWithoutOrder(ValidaSituacaoVeiculoRequest request, string evento)
        {
            // Id is assigned inside GravarToyListaEventos. Fields not set here keep their
            // defaults. DtaEvento uses local time.
            GravarToyListaEventos(new ToyListaEventosModel
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Chassi = request.Chassi,
                Evento = evento,
                DtaEvento = DateTime.Now,
                Status = "P"
            });
        }
    }

    public class ToyListaEventosXMLModulo
    {
        /// <summary>
        /// Separate from travaProximoId, so writes to the XML table do not wait on event writes.
        /// </summary>
        private static readonly object travaProximoIdXml = new object();

        public void GravarToyListaEventosXML(ToyListaEventosXMLModel ToyListaEventosXML)
        {
            try
            {
                lock (travaProximoIdXml)
                {
                ToyListaEventosXML.Id = BuscaProximoID();
                string query = @"insert into TOY_LISTA_EVENTOS_XML (ID,  ID_EVENTO, REQUEST,  RESPONSE)
                                                           values(:Id, :IdEvento, :Request,:Response)";

                // This uses GravaDefault rather than Execute. Nothing is returned; the assigned ID
                // is only visible on the passed model.
                Conexao.GetInstance().GravaDefault(query, ToyListaEventosXML);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Falha ao gravar a tabela TOY_LISTA_EVENTOS_XML. " + ex.Message);
            }
        }

        private int BuscaProximoID()
        {
            try
            {
                // Same MAX(ID)+1 rule, starting at 1 on an empty table.
                return Conexao.GetInstance().GetData(@"select coalesce(MAX(ID), 0) + 1 as ID from TOY_LISTA_EVENTOS_XML").Tables[0].Rows[0][0].ToString().ToInt();
            }
            catch (Exception ex)
            {
                throw new Exception("Falha ao Buscar próximo ID da tabela TOY_LISTA_EVENTOS_XML. " + ex.Message);
            }
        }
    }
}
