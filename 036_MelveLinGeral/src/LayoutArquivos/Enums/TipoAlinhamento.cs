namespace MelveLin.Geral.LayoutArquivos.Enums;

/// <summary>
/// Alignment of a fixed-width field inside its width; the layout's code 'D' is Direita,
/// anything else Esquerda.
/// </summary>
public enum TipoAlinhamento
{
    Esquerda,
    Direita
}
