/*
 * Save request and parameter groups for item stock. SalvarPecItemEstoqueGeralRequestModel sends
 * the full item and its CodigoEdicaoModel along with Usuario and Revenda. The ObtemCampos* classes
 * are the parameter groups nested in ObtemFuncoesGeralItemEstoqueResponseModel. Each group is a
 * few flags or texts, some read from named columns.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas;

public class SalvarPecItemEstoqueGeralRequestModel
{
    public int Usuario { get; set; }

    [Column("REVENDA")]
    public int Revenda { get; set; }

    public PecItemEstoqueCompletoModel ItemEstoque { get; set; }

    public CodigoEdicaoModel CodigoEdicao { get; set; }
}

public class ObtemCamposUtilizaSpeederMarcaItemEstoqueModel
{
    public bool Habilita { get; set; }
    public string Texto { get; set; }
}

public class ObtemCamposGerRevendaItemEstoqueModel
{
    [Column("USAR_INTEGRACAO_WMS")]
    public bool UsarIntegracaoWMS { get; set; } = false;
}

public class ObtemCamposPecParamentroItemEstoqueModel
{
    [Column("HIFEN_CODIGO_BARRAS")]
    public bool HifenCodigoBarras { get; set; }

    [Column("OBRIGAR_NCM")]
    public bool ObrigarNCM { get; set; } = false;

    [Column("TROCA_PONTOVIRGULA_BARRA")]
    public bool TrocaPontoVirgulaPorBarra { get; set; }
}

public class ObtemCamposUtilizaIndustrializacaoItemEstoqueModel
{
    [Column("UTILIZA_INDUSTRIALIZACAO")]
    public bool UtilizaIndustrializacao { get; set; } = false;
}

public class ObtemCamposForParametroItemEstoqueModel
{
    public bool IntegraAutoBusca { get; set; }
}

public class ObtemCamposMarcasItemEstoqueModel
{
    public string LabelUtilizacaoRennotia { get; set; }
    public bool HabilitaSelrozo { get; set; }
    public bool HabilitaVolvo { get; set; }
    public bool MarcaGM { get; set; }
    public ObtemCamposUtilizaSpeederMarcaItemEstoqueModel UtilizaSpeederMarcas { get; set; }
    public bool CaracteristicaTipoQuimica { get; set; }
}
