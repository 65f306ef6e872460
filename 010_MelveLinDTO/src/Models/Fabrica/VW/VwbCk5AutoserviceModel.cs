/*
 * Ck5 records keyed by Empresa and Revenda: the base model holds that key, the full model adds the
 * Tempo*, Servicos*, Pecas* and Locais* figures, and the update model copies the new values while
 * keeping the old key. The structure model's two properties match the update constructor's two
 * parameter types.
 */
using System;
using System.ComponentModel.DataAnnotations;
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    /// <summary>
    /// Only Empresa and Revenda form the key; Range limits them to six and two digits, so Revenda
    /// 100 fails while 99 passes.
    /// </summary>
    public class VwbCk5AutoserviceBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }
    }

    /// <summary>
    /// Every figure here is nullable and carries no attribute beyond its column name, so a record
    /// may leave any of them empty and none is range-checked.
    /// </summary>
    public class VwbCk5AutoserviceModel : VwbCk5AutoserviceBaseModel
    {
        /// <summary>
        /// The five Tempo* values and TaxaDeMaoDeObraPublico are doubles, so they hold fractional
        /// amounts; the remaining figures are whole-number ints.
        /// </summary>
        [Column("TEMPO_REMUNERADO")]
        public double? TempoRemunerado { get; set; }

        [Column("TEMPO_DISP_SERV_GERAIS_PROD")]
        public double? TempoDispServGeraisProd { get; set; }

        [Column("TEMPO_DISP_SERV_RAP_PROD")]
        public double? TempoDispServRapProd { get; set; }

        [Column("TEMPO_DISP_SERV_CAR_PROD_FUN")]
        public double? TempoDispServCarProdFun { get; set; }

        [Column("TEMPO_DISP_SERV_CAR_PROD_PIN")]
        public double? TempoDispServCarProdPin { get; set; }

        [Column("TAXA_DE_MAO_DE_OBRA_PUBLICO")]
        public double? TaxaDeMaoDeObraPublico { get; set; }

        /// <summary>
        /// Servicos* counts, eleven in all, each with its own column.
        /// </summary>
        [Column("SERVICOS_GERENTE")]
        public int? ServicosGerente { get; set; }

        [Column("SERVICOS_CHEFE_DE_OFICINA")]
        public int? ServicosChefeDeOficina { get; set; }

        [Column("SERVICOS_CONSULTOR_TECNICO")]
        public int? ServicosConsultorTecnico { get; set; }

        [Column("SERVICOS_APRENDIZ")]
        public int? ServicosAprendiz { get; set; }

        [Column("SERVICOS_SUPORTE")]
        public int? ServicosSuporte { get; set; }

        [Column("SERVICOS_GERAIS_PRODUTIVOS")]
        public int? ServicosGeraisProdutivos { get; set; }

        [Column("SERVICOS_RAPIDO_PRODUTIVOS")]
        public int? ServicosRapidoProdutivos { get; set; }

        [Column("SERVICOS_CAR_PROD_FUNILEIROS")]
        public int? ServicosCarProdFunileiros { get; set; }

        [Column("SERVICOS_CAR_PROD_PINTORES")]
        public int? ServicosCarProdPintores { get; set; }

        [Column("SERVICOS_LAVADORES_LUBRIF")]
        public int? ServicosLavadoresLubrif { get; set; }

        [Column("SERVICOS_TERCEIROS")]
        public int? ServicosTerceiros { get; set; }

        /// <summary>
        /// Pecas* figures, six in all, follow the same nullable int pattern.
        /// </summary>
        [Column("PECAS_GERENTE")]
        public int? PecasGerente { get; set; }

        [Column("PECAS_SUPORTE")]
        public int? PecasSuporte { get; set; }

        [Column("PECAS_BALCONISTA_VAREJO")]
        public int? PecasBalconistaVarejo { get; set; }

        [Column("PECAS_BALCONISTA_OFICINA")]
        public int? PecasBalconistaOficina { get; set; }

        [Column("PECAS_VENDEDOR_ATACADO")]
        public int? PecasVendedorAtacado { get; set; }

        [Column("PECAS_VENDEDOR_ACESSORIOS")]
        public int? PecasVendedorAcessorios { get; set; }

        /// <summary>
        /// Locais* figures, six in all, close the list.
        /// </summary>
        [Column("LOCAIS_SERVICOS_GERAIS")]
        public int? LocaisServicosGerais { get; set; }

        [Column("LOCAIS_SERVICOS_RAPIDO")]
        public int? LocaisServicosRapido { get; set; }

        [Column("LOCAIS_SERVICOS_FUNILARIA")]
        public int? LocaisServicosFunilaria { get; set; }

        [Column("LOCAIS_SERVICOS_PINTURA")]
        public int? LocaisServicosPintura { get; set; }

        [Column("LOCAIS_LAVAGEM_LUBRIFICACAO")]
        public int? LocaisLavagemLubrificacao { get; set; }

        [Column("LOCAIS_TERCEIROS")]
        public int? LocaisTerceiros { get; set; }
    }

    /// <summary>
    /// Keeps both the new key (inherited Empresa and Revenda) and the old one (OriginalEmpresa and
    /// OriginalRevenda), so the key itself can change in one update object.
    /// </summary>
    public class VwbCk5AutoserviceUpdateModel : VwbCk5AutoserviceModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }

        /// <summary>
        /// Reads only Empresa and Revenda from registroOriginal and every other value from
        /// registroBase, so all 29 figures come from the new record and a null there stays null.
        /// For example, moving a record from Revenda 1 to Revenda 2 gives Revenda 2 and
        /// OriginalRevenda 1. A figure added to the model must also be copied here, or the update
        /// object leaves it null.
        /// </summary>
        public VwbCk5AutoserviceUpdateModel(VwbCk5AutoserviceModel registroBase, VwbCk5AutoserviceBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;

            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;

            TempoRemunerado = registroBase.TempoRemunerado;
            TempoDispServGeraisProd = registroBase.TempoDispServGeraisProd;
            TempoDispServRapProd = registroBase.TempoDispServRapProd;
            TempoDispServCarProdFun = registroBase.TempoDispServCarProdFun;
            TempoDispServCarProdPin = registroBase.TempoDispServCarProdPin;
            TaxaDeMaoDeObraPublico = registroBase.TaxaDeMaoDeObraPublico;
            ServicosGerente = registroBase.ServicosGerente;
            ServicosChefeDeOficina = registroBase.ServicosChefeDeOficina;
            ServicosConsultorTecnico = registroBase.ServicosConsultorTecnico;
            ServicosAprendiz = registroBase.ServicosAprendiz;
            ServicosSuporte = registroBase.ServicosSuporte;
            ServicosGeraisProdutivos = registroBase.ServicosGeraisProdutivos;
            ServicosRapidoProdutivos = registroBase.ServicosRapidoProdutivos;
            ServicosCarProdFunileiros = registroBase.ServicosCarProdFunileiros;
            ServicosCarProdPintores = registroBase.ServicosCarProdPintores;
            ServicosLavadoresLubrif = registroBase.ServicosLavadoresLubrif;
            ServicosTerceiros = registroBase.ServicosTerceiros;
            PecasGerente = registroBase.PecasGerente;
            PecasSuporte = registroBase.PecasSuporte;
            PecasBalconistaVarejo = registroBase.PecasBalconistaVarejo;
            PecasBalconistaOficina = registroBase.PecasBalconistaOficina;
            PecasVendedorAtacado = registroBase.PecasVendedorAtacado;
            PecasVendedorAcessorios = registroBase.PecasVendedorAcessorios;
            LocaisServicosGerais = registroBase.LocaisServicosGerais;
            LocaisServicosRapido = registroBase.LocaisServicosRapido;
            LocaisServicosFunilaria = registroBase.LocaisServicosFunilaria;
            LocaisServicosPintura = registroBase.LocaisServicosPintura;
            LocaisLavagemLubrificacao = registroBase.LocaisLavagemLubrificacao;
            LocaisTerceiros = registroBase.LocaisTerceiros;
        }
    }

    /// <summary>
    /// Both properties are nullable, so callers must check them before handing them to the update
    /// constructor, which reads both without checks.
    /// </summary>
    public class VwbCk5AutoserviceEstruturaUpdateModel
    {
        public VwbCk5AutoserviceModel? NovosDadosRegistro { get; set; }
        public VwbCk5AutoserviceBaseModel? IdentificadorRegistro { get; set; }
    }
}
