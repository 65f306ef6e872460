namespace MelveLin.Geral.Modulos
{
    /// <summary>
    /// The indexes of GerDocumentoModulo.SelRegistroDocumentos (the cases of its switch): 1 lists the documents of
    /// GER_DOCUMENTO.TIPO 'A' (avaliação), 2 those of TIPO 'F' (financiamento).
    /// </summary>
    public enum GerDocumentoModuloSelRegistroTipo
    {
        TipoA = 1,
        TipoF = 2
    }
}
