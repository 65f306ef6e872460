using System;

namespace MelveLin.DTO.Models.Fabrica.PRIRALOR.RetailOrder
{
    /// <summary>
    /// Print settings for the DANFE invoice document.
    /// </summary>
    public class TDanfeParametro
    {
        /// <summary>
        /// Informar se a impressão é direta no retorno ou abre a janela para o usuário escolher a impressora.
        /// </summary>
        public bool FImprimeDireto { get; set; }

        /// <summary>
        /// Prévia de imagem sendo impressa na DANFE.
        /// </summary>
        public string FMarcaDagua { get; set; }

        /// <summary>
        /// Chooses whether a reprinted invoice gets a watermark.
        /// </summary>
        public bool FImpMarcaAguaReimpNF { get; set; }

        /// <summary>
        /// Impresso pontos para separar unidade de milhar.
        /// </summary>
        public bool FImprimeSeparadorMilhar { get; set; }

        /// <summary>
        /// Imagem do logotipo que será impresso no cabeçalho do DANFE.
        /// </summary>
        public string FLogotipo { get; set; }

        /// <summary>
        /// Informa que deseja impressão do valor líquido dos itens.
        /// </summary>
        public bool FValorLiquido { get; set; }

        /// <summary>
        /// Número de casas decimais a ser impressa no DANFE.
        /// </summary>
        public int FCasasDecimais { get; set; }

        /// <summary>
        /// Número da nota que tem de ser chamada antes de processar a impressão.
        /// </summary>
        public string FNFe { get; set; }

        /// <summary>
        /// Data e hora de emissão do DANFE.
        /// </summary>
        public DateTime FDataHora { get; set; }

        /// <summary>
        /// Usuário que imprimiu o DANFE.
        /// </summary>
        public string FUsuario { get; set; }

        /// <summary>
        /// Informar se houver regime especial.
        /// </summary>
        public string FRegimeEspecialST { get; set; }

        /// <summary>
        /// Informar se utiliza 4 decimais na peça.
        /// </summary>
        public bool FUtiliza4DecimaisPecas { get; set; }

        /// <summary>
        /// Informar se quando é impresso alguma nota cancelada,  irá ser impresso na marca d'água.
        /// </summary>
        public bool FImpMarcaAguaCancelada { get; set; }

        /// <summary>
        /// Informa se irá ser impresso o complemento do ICMSST na descrição do item.
        /// </summary>
        public bool FIncluiICMSSTDestacNaDescrProd { get; set; }
        /// <summary>
        /// Path of a local logo image, kept separate from FLogotipo.
        /// </summary>
        public string FLocalLogoImage { get; set; }
        /// <summary>
        /// Text printed as the watermark.
        /// </summary>
        public string FTextoEmMarcaDagua { get; set; }
    }
}
