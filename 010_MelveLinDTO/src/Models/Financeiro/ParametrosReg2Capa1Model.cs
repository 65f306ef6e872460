/*
 * Bundles one title, two card file records (Reg1 and Reg2), the import request and the title list.
 * Each is declared null! and starts as null.
 */
using MelveLin.DTO.Models.Financeiro.ImportacaoPagamento;

namespace MelveLin.DTO.Models.Financeiro;

public class ParametrosReg2Capa1Model
{
	public ObterTituloModel Item { get; set; } = null!;
	public RegCieloDetalheResumoModel Reg1 { get; set; } = null!;
	public RegCieloDetalheComprovanteModel Reg2 { get; set; } = null!;
	public InicialImportacaoRequest Request { get; set; } = null!;
	public List<ObterTituloModel> ObterTitulos { get; set; } = null!;
}
