using Confluent.Kafka;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// Reads the Digital Dealer (Scania) Kafka topic and stores each message in SCA_KAFKA, where
    /// ScaKafkaService.ProcessamentoFilaKafka picks it up. Broker, security, group and topic come
    /// from SCA_PARAMETRO_KAFKA (ScaParametroKafkaModel); the branch of a message is the SCA_PARAMETRO
    /// row whose ORGANIZACAO_ID_DD is the message's organizationId.
    /// A message is stored as: KEY_KAFKA = the message key (the work order id), HEADER_KAFKA = the
    /// organizationId, ID_EVENTO = the SCA_EVENTOS_KAFKA id of the event named by the payload's
    /// top-level property (workOrderCreated, jobAdded, ...), MENSAGEM_KAFKA = the payload, STATUS 0.
    /// "...Removed" events are held back: they start with TENTATIVA = -ATRASO_EVENTOS_REMOVED, so
    /// they wait that many queue passes (IncrementaScaKafkaTentativa) before they are processed.
    /// Offsets are committed only after the batch is stored.
    /// </summary>
    public class ScaApiKafkaService : BaseModulo
    {
        private readonly ScaParametroKafkaModulo scaParametroKafkaModulo;
        private readonly ScaParametroModulo scaParametroModulo;
        private readonly ScaEventosKafkaModulo scaEventosKafkaModulo;
        private readonly ScaKafkaModulo scaKafkaModulo;
        private readonly FuncoesGerais funcoesGerais;

        public ScaApiKafkaService() : this(null) { }

        public ScaApiKafkaService(IMelveLinDbContext dbContext) : base(dbContext)
        {
            scaParametroKafkaModulo = new ScaParametroKafkaModulo(DbContext);
            scaParametroModulo = new ScaParametroModulo();
            scaEventosKafkaModulo = new ScaEventosKafkaModulo(DbContext);
            scaKafkaModulo = new ScaKafkaModulo(DbContext);
            funcoesGerais = new FuncoesGerais(DbContext);
        }

        /// <summary>
        /// One read of the queue for every Kafka parameter row: up to NumMsgLidasFila messages, each
        /// wait bounded by Timeout (milliseconds).
        /// </summary>
        public void ConsumirFilaKafka()
        {
            var organizacoes = scaParametroModulo.ObterIntegracaoKafka();
            if (organizacoes == null || organizacoes.Count == 0)
                return;

            foreach (var parametroKafka in scaParametroKafkaModulo.ObterListaScaParametroKafka())
            {
                ConsumirTopico(parametroKafka, organizacoes);
            }
        }

        private void ConsumirTopico(ScaParametroKafkaModel parametroKafka, List<ScaIntegracaoKafka> organizacoes)
        {
            var topico = parametroKafka.TopicoAtivo == 'P' ? parametroKafka.TopicoProducao : parametroKafka.TopicoTeste;
            var espera = TimeSpan.FromMilliseconds(parametroKafka.Timeout.GetValueOrDefault(10000));

            using (var consumer = new ConsumerBuilder<string, string>(MontaConfiguracao(parametroKafka)).Build())
            {
                consumer.Subscribe(topico);
                try
                {
                    var lidas = new List<ConsumeResult<string, string>>();
                    while (lidas.Count < Math.Max(1, parametroKafka.NumMsgLidasFila))
                    {
                        var mensagem = consumer.Consume(espera);
                        if (mensagem == null || mensagem.IsPartitionEOF)
                            break;
                        lidas.Add(mensagem);
                    }

                    foreach (var mensagem in lidas)
                    {
                        GravaMensagem(mensagem, parametroKafka, organizacoes);
                    }

                    if (lidas.Count > 0)
                        consumer.Commit(lidas.Select(m => m.TopicPartitionOffset).GroupBy(t => t.TopicPartition)
                            .Select(g => new TopicPartitionOffset(g.Key, new Offset(g.Max(t => t.Offset.Value) + 1))));
                }
                finally
                {
                    consumer.Close();
                }
            }
        }

        /// <summary>
        /// Securityprotocol 0 Plaintext, 1 Ssl, 2 SaslPlaintext, 3 SaslSsl; Autooffsetreset 0 Latest,
        /// 1 Earliest, 2 Error (the codes the parameter screen documents).
        /// </summary>
        public static ConsumerConfig MontaConfiguracao(ScaParametroKafkaModel parametroKafka)
        {
            var config = new ConsumerConfig
            {
                BootstrapServers = parametroKafka.Bootstrapservers,
                GroupId = parametroKafka.Groupid,
                EnableAutoCommit = false,
                SecurityProtocol = parametroKafka.Securityprotocol switch
                {
                    1 => SecurityProtocol.Ssl,
                    2 => SecurityProtocol.SaslPlaintext,
                    3 => SecurityProtocol.SaslSsl,
                    _ => SecurityProtocol.Plaintext
                },
                AutoOffsetReset = parametroKafka.Autooffsetreset switch
                {
                    1 => AutoOffsetReset.Earliest,
                    2 => AutoOffsetReset.Error,
                    _ => AutoOffsetReset.Latest
                }
            };

            if (!string.IsNullOrWhiteSpace(parametroKafka.Sslcalocation))
                config.SslCaLocation = parametroKafka.Sslcalocation;
            if (!string.IsNullOrWhiteSpace(parametroKafka.Sslcerticicatelocation))
                config.SslCertificateLocation = parametroKafka.Sslcerticicatelocation;
            if (!string.IsNullOrWhiteSpace(parametroKafka.Sslkeylocation))
                config.SslKeyLocation = parametroKafka.Sslkeylocation;

            return config;
        }

        private void GravaMensagem(ConsumeResult<string, string> mensagem, ScaParametroKafkaModel parametroKafka, List<ScaIntegracaoKafka> organizacoes)
        {
            var (evento, organizacaoId) = LeEventoOrganizacao(mensagem.Message.Value);
            organizacaoId ??= LeCabecalho(mensagem.Message.Headers, "organizationId");

            // Messages of organizations that no branch integrates are not ours.
            var organizacao = organizacoes.FirstOrDefault(o => string.Equals(o.OrganizacaoIdDd, organizacaoId, StringComparison.OrdinalIgnoreCase));
            if (organizacao == null || string.IsNullOrEmpty(evento))
                return;

            scaKafkaModulo.CriaRegistroScaKafka(new ScaKafkaModel
            {
                IdKafka = funcoesGerais.BuscaProximoNumero("SCA_KAFKA", "ID_KAFKA"),
                DtaLog = DateTime.Now,
                Empresa = organizacao.Empresa,
                Revenda = organizacao.Revenda,
                Tentativa = TentativaInicial(evento, parametroKafka),
                Status = 0,
                IdEvento = scaEventosKafkaModulo.VerificaEventoKafka(evento),
                MensagemKafka = mensagem.Message.Value,
                KeyKafka = mensagem.Message.Key,
                HeaderKafka = organizacao.OrganizacaoIdDd,
                MensagemIntegracao = string.Empty
            });
        }

        /// <summary>
        /// "...Removed" events wait AtrasoEventosRemoved queue passes; the others are ready at once.
        /// </summary>
        public static int TentativaInicial(string evento, ScaParametroKafkaModel parametroKafka)
        {
            return evento.EndsWith("Removed", StringComparison.OrdinalIgnoreCase) ? -parametroKafka.AtrasoEventosRemoved.GetValueOrDefault(0) : 0;
        }

        /// <summary>
        /// The payload is an object with one property named after its event (see KafkaPayload), whose
        /// value carries the organizationId. Returns (event, organizationId); nulls when absent.
        /// </summary>
        public static (string evento, string organizacaoId) LeEventoOrganizacao(string payload)
        {
            if (string.IsNullOrWhiteSpace(payload))
                return (null, null);

            using (var documento = JsonDocument.Parse(payload))
            {
                if (documento.RootElement.ValueKind != JsonValueKind.Object)
                    return (null, null);

                foreach (var propriedade in documento.RootElement.EnumerateObject())
                {
                    if (propriedade.Value.ValueKind != JsonValueKind.Object)
                        continue;
                    string organizacaoId = propriedade.Value.TryGetProperty("organizationId", out var org) && org.ValueKind == JsonValueKind.String
                        ? org.GetString()
                        : null;
                    return (propriedade.Name, organizacaoId);
                }
            }
            return (null, null);
        }

        private static string LeCabecalho(Headers headers, string nome)
        {
            if (headers != null && headers.TryGetLastBytes(nome, out var valor) && valor != null)
                return Encoding.UTF8.GetString(valor);
            return null;
        }
    }
}
