/*
 * Defines the auto-search status fields, the order's identifying fields, and the model that
 * combines them. QuantidadeMotos and ListaPacotes both read "PACOTE n:" markers out of the free
 * text in InstrucoesEntrega. ObservacaoAutoBusca calls QuantidadeMotos to build a one-line
 * summary. All of these values are computed on each read and are not stored.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Pecas;

public class ConfiguracaoAutoBuscaModel
{
    #region Propriedades

    /// <summary>
    /// StatusEquivalente in PecAutoBuscaCapaModel compares this value without regard to case.
    /// </summary>
    public string StatusAutoBusca { get; set; }
    public long? NumeroDeOrdem { get; set; }
    public DateTime? DataStatusAutoBusca { get; set; }

    #endregion
}

/// <summary>
/// Campos de identificação do pedido.
/// </summary>
public class IdentificadorAutoBuscaModel
{
    #region Propriedades

    /// <summary>
    /// Identificador público
    /// </summary>
    public long? IdPublico { get; set; }

    /// <summary>
    /// Modo de entrega
    /// </summary>
    public string ModalidadeEntrega { get; set; }

    /// <summary>
    /// Forma de pagamento
    /// </summary>
    public string FormaDePagamento { get; set; }

    /// <summary>
    /// Nome do cliente
    /// </summary>
    public string NomeCliente { get; set; }

    public string InstrucoesEntrega { get; set; }

    public int QuantidadeMotos
    {
        get
        {
            var qtd = 0;
            if (!string.IsNullOrEmpty(InstrucoesEntrega))
            {
                // Counts the distinct package numbers from 1 to 99 whose marker appears, so a
                // repeated marker counts once and numbers from 100 up are not counted. Example:
                // "PACOTE 1: a PACOTE 3: b PACOTE 1: c" gives 2. "PACOTE 11:" does not match
                // "PACOTE 1:", because a digit follows the 1 instead of the colon.
                for (int i = 1; i < 100; i++)
                {
                    if (InstrucoesEntrega.Contains($"PACOTE {i}:"))
                        qtd++;
                }
            }

            return qtd;
        }
    }

    public Dictionary<int, string> ListaPacotes
    {
        get
        {
            var lista = new Dictionary<int, string>();
            if (!string.IsNullOrEmpty(InstrucoesEntrega))
            {
                // The split is case-sensitive. Text before the first marker becomes a piece of its
                // own, and the parse below drops it unless it starts with a number and a colon.
                var pacotes = InstrucoesEntrega.Split("PACOTE ", StringSplitOptions.RemoveEmptyEntries);
                foreach (var p in pacotes)
                {
                    // Takes the text before the first colon as the package number. Pieces without
                    // a colon, or whose prefix is not an integer, are skipped.
                    if (p.Contains(':') && int.TryParse(p.Substring(0, p.IndexOf(':')), out int indice))
                    {
                        // Zero and negative numbers are ignored.
                        if (indice > 0)
                        {
                            // Keeps everything after the colon, including the leading space.
                            var texto = p.Substring(p.IndexOf(':') + 1);
                            // A repeated number appends its text to the earlier text after a CRLF
                            // and a tab. Example: "PACOTE 1: a PACOTE 1: b" leaves key 1 as " a
                            // \r\n\t b".
                            if (lista.ContainsKey(indice))
                            {
                                texto = $"{lista.GetValueOrDefault(indice, "")}\r\n\t{texto}";
                                lista.Remove(indice);
                            }
                            lista.Add(indice, texto);
                        }
                    }
                }
            }
            return lista;
        }
    }

    /// <summary>
    /// Resumo do pedido com ID público, modalidade de entrega e quantidade de motos
    /// </summary>
    public string ObservacaoAutoBusca
    {
        get
        {
            // With no IdPublico the summary is an empty string, even when the other fields are
            // filled in.
            if (IdPublico.HasValue)
            {
                return
                    $"ID Público: {IdPublico.Value} Mod. Entrega: {ModalidadeEntrega} Qtd. Motos: {QuantidadeMotos}";
            }
            return "";
        }
    }

    #endregion
}

public class PecAutoBuscaModel : PecAutoBuscaCapaModel
{
    #region Propriedades

    /// <summary>
    /// Not initialized, so it is null until it is assigned.
    /// </summary>
    public IdentificadorAutoBuscaModel InformacoesAutoBusca { get; set; }

    #endregion
}
