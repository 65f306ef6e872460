namespace MelveLin.Pecas.Modulos
{
	/// <summary>
	/// Códigos de origem (CodigoOrigem) dos pedidos cujos parâmetros de seleção são lidos da seleção já gravada
	/// (SelPecaPaiSelectionModulo.AchaParametrosSelecao).
	/// </summary>
	public enum EnumListaOrigensPedido
	{
		// codes made out: no file shows them; set to the database's values
		OS_OFICINA_TIPO_NA = 101,
		OS_OFICINA_TIPO_MOV_CI = 102,
		ORCAMENTO_BALCAO_TIPO_NA = 103,
		AUTOPEDIDO_TIPO_NA = 104,
		AUTOPEDIDO_TIPO_NA_PALM = 105,
		AVULSO_AUTOCENTER_COMERCIAL = 106,
		AVULSO_AUTOCENTER_OFICINA = 107,
		ORDEM_FINALIZADA_PDV_TIPO_NA = 108,
		ORDEM_FINALIZADA_MAXIPECAS_TIPO_NA = 109
	}
}
