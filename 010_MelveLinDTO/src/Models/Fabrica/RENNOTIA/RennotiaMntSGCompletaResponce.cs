using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    /// <summary>
    /// Solicitação de garantia RENNOTIA completa (capa, defeitos, peças, serviços, adicionais,
    /// textos e peças de reposição) com os totais da SG
    /// </summary>
    public class RennotiaMntSGCompletaResponce
    {
        public decimal ValorTotalSG { get; set; }
        public decimal ValorTotalPecas { get; set; }
        public decimal ValorTotalServicos { get; set; }
        public decimal ValorTotalCustosAdicionais { get; set; }
        public string NomeCliente { get; set; }
        public RennotiaSgCapaModel RennotiaSgCapa { get; set; }
        public List<RennotiaSgDefeitoModel> RennotiaSgDefeito { get; set; } = new List<RennotiaSgDefeitoModel>();
        public List<SgItensPecas> SgItensPecas { get; set; } = new List<SgItensPecas>();
        public List<SgServicos> SgServicos { get; set; } = new List<SgServicos>();
        public List<RennotiaSgAdicionalModel> RennotiaSgAdicional { get; set; } = new List<RennotiaSgAdicionalModel>();
        public List<RennotiaSgTextoModel> RennotiaSgTexto { get; set; } = new List<RennotiaSgTextoModel>();
        public List<RennotiaSgPecaReposicaoModel> RennotiaSgPecaReposicao { get; set; } = new List<RennotiaSgPecaReposicaoModel>();
    }

    /// <summary>
    /// Peça da SG com a descrição do item de estoque
    /// </summary>
    public class SgItensPecas : RennotiaSgItemModel
    {
        public string DesItemEstoque { get; set; }
        public string ItemEdicao { get; set; }
    }

    /// <summary>
    /// Serviço da SG com a mão de obra e sua descrição resumida
    /// </summary>
    public class SgServicos : RennotiaSgServicoModel
    {
        public string MaoDeObra { get; set; }
        public string DesResumida { get; set; }
    }

    /// <summary>
    /// Código de edição e descrição de um item de estoque (PEC_ITEM_ESTOQUE)
    /// </summary>
    public class ObterItemEstoque
    {
        public string ItemEstoque { get; set; }
        public string DesItemEstoque { get; set; }
    }

    /// <summary>
    /// Mão de obra de um serviço e sua descrição resumida (OFI_SERVICO / OFI_MAODEOBRA)
    /// </summary>
    public class ObterMaoDeObra
    {
        public string MaoDeObra { get; set; }
        public string DesResumida { get; set; }
    }

    /// <summary>
    /// OS de revisão encerrada ainda sem solicitação de garantia
    /// </summary>
    public class SelecaoOSGarantiaPendenteResponce
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public DateTime? DtaEmissao { get; set; }
        public DateTime? DtaEncerramento { get; set; }
        public int? Quilometragem { get; set; }
        public int? Cliente { get; set; }
        public string NomeCliente { get; set; }
        public string Chassi { get; set; }
    }
}
