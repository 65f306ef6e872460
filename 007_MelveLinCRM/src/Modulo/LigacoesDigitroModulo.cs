using MelveLin.DTO.Models.CRM;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.CRM.Modulo
{
    /// <summary>
    /// The Dígitro calls tab of the salesperson's agenda: the call history (CAC_LIGACAO_HISTORICO), dialing a number,
    /// finding the customer of a call and playing a call's recording, over the same exchange modules the FAA screens use
    /// (IntegracaoCentralModulo, CentralTelefonicaModulo).
    /// </summary>
    public class LigacoesDigitroModulo : BaseModulo
    {
        public LigacoesDigitroModulo() : this(null) { }

        public LigacoesDigitroModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Lists the calls of the company and dealership, filtered as the FAA call history filters them (extensions,
        /// day range, number, direction, name). Calls without a contact get the customer found by their number.
        /// </summary>
        public List<AgendaVendedorLigacoesDigitroResult> ObterListaLigacoesDigitro(AgendaVendedorLigacoesDigitroModel parametros)
        {
            string sql = @"SELECT CLH.EMPRESA Empresa,
                                  CLH.REVENDA Revenda,
                                  CLH.SEQUENCIA Identificador,
                                  CLH.ID Id,
                                  CLH.ENT_SAI EntSai,
                                  FTC.NOME Nome,
                                  CLH.RAMAL Ramal,
                                  CLH.CONTATO Contato,
                                  CLH.DISPOSITIVO_ASSOCIADO DispositivoAssociado,
                                  CLH.DISPOSITIVO_ONHOOK DispositivoOnhook,
                                  CAC.CLIENTE Cliente,
                                  CLH.CENTRAL_TELEFONICA CentralTelefonica,
                                  CASE CLH.CAUSA_LIBERACAO
                                       WHEN 'N' THEN 'Ch. não atendida'
                                       WHEN 'D' THEN 'Desistência chamada'
                                       WHEN 'L' THEN 'Normal'
                                       WHEN 'H' THEN 'Hold'
                                       WHEN 'C' THEN 'Conferência'
                                       WHEN 'O' THEN 'Ocupado'
                                       WHEN 'X' THEN 'Ch. entrou na fila'
                                       WHEN 'A' THEN 'Lib. DAC'
                                  ELSE 'Causa Inválida' END CausaLiberacao,
                                  CASE
                                       WHEN CLH.ARQUIVO_GRAVACAO IS NULL THEN 'N'
                                       ELSE 'S' END Gravacao,
                                  CLH.DISPOSITIVO_ACAO DispositivoAcao,
                                  CLH.FALHAS_XML FalhasXml,
                                  CLH.DTA_HORA_INICIAL DtaHoraInicial,
                                  CLH.DTA_HORA_FINAL DtaHoraFinal, ";

            // Duration in minutes, as the FAA call history works it out on each database.
            sql += DbContext.IsOracle()
                ? " (CLH.DTA_HORA_FINAL - CLH.DTA_HORA_INICIAL) * 1440 Duracao, "
                : " CONVERT(FLOAT, (CLH.DTA_HORA_FINAL - CLH.DTA_HORA_INICIAL)) * 1440 Duracao, ";

            sql += @" CLH.ARQUIVO_GRAVACAO ArquivoGravacao
                        FROM CAC_LIGACAO_HISTORICO CLH
                   LEFT JOIN CAC_CONTATO CAC ON (CLH.EMPRESA = CAC.EMPRESA AND CLH.REVENDA = CAC.REVENDA AND CLH.CONTATO = CAC.CONTATO)
                   LEFT JOIN FAT_CLIENTE FTC ON (CAC.CLIENTE = FTC.CLIENTE)
                       WHERE CLH.EMPRESA = :Empresa
                         AND CLH.REVENDA = :Revenda ";

            // Only entries that parse as numbers are kept as extensions.
            List<long> ramais = (parametros.Ramais ?? "").Split(',')
                                                         .Select(r => r.Trim())
                                                         .Where(r => long.TryParse(r, out _))
                                                         .Select(long.Parse)
                                                         .ToList();
            if (ramais.Count > 0)
            {
                sql += " AND CLH.RAMAL IN :Ramais ";
            }

            // The end bound is moved to 23:59:59 so the whole final day is included.
            DateTime dataInicial = parametros.DataInicial.Date;
            DateTime dataFinal = parametros.DataFinal.Date.AddHours(23).AddMinutes(59).AddSeconds(59);
            if (parametros.DataInicial != default && parametros.DataFinal != default)
            {
                sql += " AND CLH.DTA_HORA_INICIAL BETWEEN :DataInicial AND :DataFinal ";
            }

            string telefone = null;
            if (!string.IsNullOrEmpty(parametros.Telefone))
            {
                telefone = "%" + parametros.Telefone.Trim() + "%";
                sql += " AND CLH.DISPOSITIVO_ASSOCIADO LIKE :Telefone ";
            }

            // When both direction flags are set, or neither is, no direction filter is added.
            if (parametros.Saida != parametros.Entrada)
            {
                sql += parametros.Saida ? " AND CLH.ENT_SAI = 'S' " : " AND CLH.ENT_SAI = 'E' ";
            }

            sql += " ORDER BY CLH.DTA_HORA_INICIAL ";

            var ligacoes = DbContext.ObterLista<AgendaVendedorLigacoesDigitroResult>(sql, new
            {
                parametros.Empresa,
                parametros.Revenda,
                Ramais = ramais,
                DataInicial = dataInicial,
                DataFinal = dataFinal,
                Telefone = telefone
            });

            // Each number is looked up once per listing, misses included.
            var clientesPorNumero = new Dictionary<string, ClienteIdentificadoModel>();
            foreach (var ligacao in ligacoes.Where(x => x.Contato == null))
            {
                string numero = NumeroDaLigacao(ligacao);
                if (numero == null)
                    continue;

                if (!clientesPorNumero.TryGetValue(numero, out var cliente))
                {
                    cliente = BuscaClientePeloNumero(numero);
                    clientesPorNumero[numero] = cliente;
                }

                if (cliente != null)
                {
                    ligacao.Cliente = cliente.Cliente;
                    ligacao.Nome = cliente.Nome;
                }
            }

            if (!string.IsNullOrEmpty(parametros.Nome))
            {
                // Case-insensitive contains on the resolved names; rows without a name are dropped.
                ligacoes = ligacoes.Where(x => !string.IsNullOrEmpty(x.Nome) && x.Nome.ToUpper().Contains(parametros.Nome.ToUpper())).ToList();
            }

            return ligacoes;
        }

        /// <summary>
        /// Dials the number from the user's extension, as the exchange's dial function does (cti.CONSULTA).
        /// </summary>
        public string ChamarEsteNumero(int empresa, int revenda, int usuario, string numeroDestino)
        {
            // The exchange parameters take the user, which AtualizaParametros converts to its salesperson.
            var central = new CentralTelefonicaModulo(new CentralTelefonicaConstructorModel
            {
                Empresa = empresa,
                Revenda = revenda,
                UsuarioVendedor = usuario
            });

            central.Consulta(numeroDestino, "");

            return "Chamada sendo discada";
        }

        /// <summary>
        /// Finds the customer of the call by the number it was made from or to, and returns the call with the customer
        /// code and name filled in.
        /// </summary>
        public AgendaVendedorLigacoesDigitroResult LocalizarClienteRamal(AgendaVendedorLigacoesDigitroResult ligacao)
        {
            string numero = NumeroDaLigacao(ligacao);
            var cliente = numero == null ? null : BuscaClientePeloNumero(numero);

            if (cliente == null)
            {
                throw new BeltaroException("Nenhum registro encontrado com os parâmetros informados.");
            }

            ligacao.Cliente = cliente.Cliente;
            ligacao.Nome = cliente.Nome;

            return ligacao;
        }

        /// <summary>
        /// Plays the call's recording on the given extension.
        /// </summary>
        public string ReproduzirGravacao(int usuario, string ramal, AgendaVendedorLigacoesDigitroResult ligacao)
        {
            new IntegracaoCentralModulo().ReproduzirGravacaoClick(new ReproduzirGravacaoClickModel
            {
                Empresa = ligacao.Empresa,
                Revenda = ligacao.Revenda,
                Usuario = usuario,
                RamalDestino = int.TryParse(ramal, out int ramalDestino) ? ramalDestino : (int?)null,
                CentralTelefonica = ligacao.CentralTelefonica,
                ArquivoGravacao = ligacao.ArquivoGravacao
            });

            return "Reproduzindo Gravação";
        }

        /// <summary>
        /// The call's number (DispositivoAssociado) as the FAA call history reads it; null for internal extensions
        /// (five characters or fewer) and for values that are not a number.
        /// </summary>
        private static string NumeroDaLigacao(AgendaVendedorLigacoesDigitroResult ligacao)
        {
            string numero = CNPUtils.LimpaString(ligacao.DispositivoAssociado ?? "");

            if (numero.Length <= 5 || !long.TryParse(numero, out _))
                return null;

            return numero;
        }

        private ClienteIdentificadoModel BuscaClientePeloNumero(string numero)
        {
            return new IntegracaoCentralModulo().GetClienteIdentificado(new FiltroClienteIdentificadoModel { NumeroIdentificado = numero })
                                                .FirstOrDefault();
        }
    }
}
