namespace MelveLin.Pecas.Modulos
{
	/// <summary>
	/// Preço a considerar na seleção de um item (PrecoAConsiderar), na numeração de GerUsuario.ObterQualValorDefault
	/// (GER_USUARIO.QUAL_VLR_DEFAULT: 'P' 0, 'M' 1, 'S' 2; -1 desconsidera) e do perfil de preço (política de preços
	/// individualizada: 1).
	/// </summary>
	public enum SelPecaPaiPrecoEnumModulo
	{
		PrecoPublico = 0,
		PrecoPolitica = 1,
		PrecoSugerido = 2
	}
}
