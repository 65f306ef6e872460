using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Models.Belrorix;
using MelveLin.Faturamento.Models.Belrorix.procNFe;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Data.Common;
using System.Globalization;

namespace MelveLin.Modulos.Faturamento.Belrorix
{
    public partial class FatBelrorixNotaFiscalModulo
    {
        /// <summary>
        /// True while the transaction has not been committed or rolled back: a finished
        /// DbTransaction no longer holds its connection.
        /// </summary>
        private static bool VerificarSeTransacaoEstaAberta(DbTransaction transaction)
            => transaction != null && transaction.Connection != null;

        /// <summary>
        /// Writes the header (FAT_OPERACAO, GER_OPERACAO and FAT_MOVIMENTO_CAPA) of the NF-e of the
        /// file, with its CAC contact and, when the ORIGEM tag is given, its cross reference.
        /// For tipoXML "A" the other party of the invoice is the issuer (emit), otherwise the
        /// recipient (dest).
        /// </summary>
        private FatMovimentoCapaDadosModel GravarNF(TNfeProc doc, FatDiretorioELModel reg, int clienteId, string tipoXML, FatTagsComplementaresELModel tagsEL, string arquivo, FatBelrorixNotaFiscalRequestDadosLog retornoLog)
        {
            if (tagsEL.GravarLogBelrorix.Equals("S"))
                moduloLog.SetRegistroDeErroDeImportacaoDoXML(reg.Empresa, reg.Revenda, 0, null, null, "", "Entrou em GravarNF", doc);

            int usuario = moduloUsuario.ObterUsuarioPeloCPF(tagsEL.Usuario);
            moduloImporta = new MelveLin.Faturamento.Modulo.FatBelrorixImportaNotaFiscalModulo(reg.Empresa, reg.Revenda, usuario, DbContext);

            var infNFe = doc.NFe.infNFe;
            var icmsTot = infNFe.total?.ICMSTot;
            var issqnTot = infNFe.total?.ISSQNtot;
            char situacaoNFe = GetSituacaoNFe(doc);
            // The enum names carry an "Item" prefix: "Item55" gives "55", "Item4" gives '4'.
            string modelo = infNFe.ide.mod.ToString().Substring(4);
            char finalidade = infNFe.ide.finNFe.ToString()[4];

            // A return (finNFe 4) names the invoice it returns in NFref; the last one read is kept.
            string chaveNfeDeOrigem = null;
            if (finalidade == '4' && infNFe.ide.NFref != null)
            {
                foreach (var referencia in infNFe.ide.NFref)
                    chaveNfeDeOrigem = referencia.Item?.ToString();
            }

            var request = new FatBelrorixNotaFiscalRequest
            {
                Cliente = clienteId,
                Status = situacaoNFe == 'D' ? 'C' : 'F',
                DesContato = tipoXML.Equals("A") ? infNFe.emit.xNome : infNFe.dest.xNome,
                // Transaction types that take expenses (UTILIZA_DESPESAS 'S') record the invoice
                // as an expense note.
                ModalidadeNf = "S".Equals(ValidaTipoModalidade(tagsEL.TipoTransacao, Transaction)) ? 'D' : 'L',
                NfeSituacao = situacaoNFe,
                ValorTotal = ParseValorXml(icmsTot?.vNF),
                ValorTotalMercadoria = ParseValorXml(icmsTot?.vProd),
                ValorTotalBaseIcms = ParseValorXml(icmsTot?.vBC),
                ValorTotalIcms = ParseValorXml(icmsTot?.vICMS),
                TipoTransacao = tagsEL.TipoTransacao,
                NumeroNota = infNFe.ide.nNF,
                SerieNf = infNFe.ide.serie,
                Contador = 0,
                ViaTransporte = moduloViaTransporte.ObterViaTransporte(),
                CodModeloNf = modelo,
                Observacao = infNFe.infAdic?.infCpl,
                DataEntradaSaida = tagsEL.DataHoraNota ?? (string.IsNullOrWhiteSpace(infNFe.ide.dhSaiEnt) ? infNFe.ide.dhEmi : infNFe.ide.dhSaiEnt).ToDate(),
                DataDocumento = infNFe.ide.dhEmi.ObterDataAnoMesDia(),
                DataProcessamento = DateTime.Now,
                Cancelar = 'C',
                ChaveNFe = string.Join("", infNFe.Id.Split(new[] { 'N', 'F', 'e' })),
                FormaEnvio = 'N',
                Departamento = tagsEL.Departamento,
                NfeDtaHoraRecibo = string.IsNullOrWhiteSpace(doc.protNFe?.infProt?.dhRecbto) ? (DateTime?)null : doc.protNFe.infProt.dhRecbto.ToDateTime(),
                Cstat = int.TryParse(doc.protNFe?.infProt?.cStat, out int cStat) ? cStat : (int?)null,
                FinNFe = finalidade,
                NfeXMotivo = doc.protNFe?.infProt?.xMotivo,
                NfProtocoloEmissao = doc.protNFe?.infProt?.nProt,
                NfeReciboSefaz = doc.protNFe?.infProt?.Id != null ? string.Join("", doc.protNFe.infProt.Id.Split(new[] { 'I', 'D' }, StringSplitOptions.RemoveEmptyEntries)) : string.Empty,
                UfCliente = tipoXML.Equals("A") ? infNFe.emit.enderEmit.UF.ToString() : infNFe.dest.enderDest.UF.ToString(),
                ValorTotalServicos = issqnTot != null ? ParseValorXml(issqnTot.vServ) : 0.00M,
                ValorTotalBaseISS = issqnTot != null ? ParseValorXml(issqnTot.vBC) : 0.00M,
                ValorTotalSS = issqnTot != null ? ParseValorXml(issqnTot.vISS) : 0.00M,
                InssBase = tagsEL.InssBase,
                InssValor = tagsEL.InssValor,
                RatBase = tagsEL.RatBase,
                RatValor = tagsEL.RatValor,
                SenarBase = tagsEL.SenarBase,
                SenarValor = tagsEL.SenarValor,
                OrigemPagamento = tagsEL.OrigemPagamento,
                VPis = ParseValorXml(icmsTot?.vPIS),
                VCofins = ParseValorXml(icmsTot?.vCOFINS)
            };

            // DOME: only the branch's own invoices (P) are sent, as pending issue processes.
            if (reg.Dome == 'S' && tipoXML.Equals("P"))
            {
                request.StatusEnvioDome = 'P';
                request.TipoProcessoDome = 'E';
            }

            if (tagsEL.GravarLogBelrorix.Equals("S"))
                moduloLog.SetRegistroDeErroDeImportacaoDoXML(reg.Empresa, reg.Revenda, 0, null, null, "", $"Ira entrar em GravaNFCapa: NF {request.NumeroNota}-{request.SerieNf} Transação: {request.TipoTransacao}", doc);

            var resultado = moduloImporta.GravaNFCapa(request, tagsEL.ValorCustoMedio, chaveNfeDeOrigem, Transaction);
            if (resultado.Item1 == null)
                throw new BeltaroException($"Não foi possível cadastrar NF-e em FAT_MOVIMENTO_CAPA: {resultado.Item2} [{arquivo}]");

            FatMovimentoCapaDadosModel capa = resultado.Item1;

            retornoLog.NumeroNotaFiscal = capa.NumeroNotaFiscal;
            retornoLog.SerieNotaFiscal = capa.SerieNotaFiscal;
            retornoLog.TipoTransacao = capa.TipoTransacao;
            retornoLog.Contador = capa.Contador;

            // The contact takes the workshop's defaults for a new contact, as the other invoice
            // entries do ("DIGITACAO NF ENTRADA" style: finished, passive, origin E).
            var parametrosOficina = ofiParametroModulo.ObterPadroesNovoContatoOficina(reg.Empresa, reg.Revenda, Transaction);
            int contato = moduloContato.NovoContato("F", request.DesContato.Truncate(50), "P", "E",
                tagsEL.Departamento.GetValueOrDefault(),
                parametrosOficina?.TipoContato ?? 0,
                parametrosOficina?.SubTipoContato ?? 0,
                usuario, usuario, clienteId,
                parametrosOficina?.FormaContato ?? 0,
                parametrosOficina?.OrigemTrafego,
                reg.Empresa, reg.Revenda, 0, "0", transaction: Transaction);

            if (contato > 0)
            {
                moduloImporta.AtualizarContatoFatMovimentoCapa(contato, capa.Empresa, capa.Revenda, capa.NumeroNotaFiscal, capa.SerieNotaFiscal, capa.TipoTransacao, capa.Contador, Transaction);
                capa.Contato = contato;
            }

            if (tagsEL.OrigemPagamento.HasValue)
            {
                long refCruzada = ObterReferenciaCruzada(reg.Empresa, reg.Revenda, tagsEL.OrigemPagamento, usuario, Transaction);
                moduloImporta.AtualizarRefCruzadaMovimentoCapa(refCruzada, capa.Empresa, capa.Revenda, capa.NumeroNotaFiscal, capa.SerieNotaFiscal, capa.TipoTransacao, capa.Contador, Transaction);
            }

            return capa;
        }

        /// <summary>
        /// NF-e values are written with a dot as decimal separator; an absent value is zero.
        /// </summary>
        private static decimal ParseValorXml(string valor)
            => string.IsNullOrWhiteSpace(valor) ? 0.00M : decimal.Parse(valor, CultureInfo.InvariantCulture);
    }
}
