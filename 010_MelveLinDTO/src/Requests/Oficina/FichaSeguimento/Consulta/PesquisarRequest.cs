/*
 * Free-form search filter that carries no validation attributes. Every criterion is a nullable
 * number or a string, so unset fields arrive as null and the receiver chooses which ones to apply.
 * Only ExibirMovimentoGeral is a plain bool, and it defaults to false.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina.FichaSeguimento.Consulta;

public class PesquisarRequest
{
    public int? Empresa { get; set; }

    public int? Revenda { get; set; }

    public string Chassi { get; set; }

    public string Placa { get; set; }

    public string Codigo { get; set; }

    public string Identificacao { get; set; }

    public string PlacaAnterior { get; set; }

    public string ModeloVeiculo { get; set; }

    public int? AnoFabricacao { get; set; }

    public int? AnoModelo { get; set; }

    public string NomeCliente { get; set; }

    public int? CodigoCliente { get; set; }

    public string ProprietarioAtual { get; set; }

    public int? NroOs { get; set; }

    public string CodigoFrota { get; set; }

    public long? NroNotaFiscal { get; set; }

    public bool ExibirMovimentoGeral { get; set; }
}
