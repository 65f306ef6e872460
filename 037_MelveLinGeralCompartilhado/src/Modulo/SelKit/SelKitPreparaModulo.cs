/*
 * Builds the starting state of a kit selection screen as six component descriptors, each with a
 * caption, visibility, option list and selected index, all returned in one result. CarregaDados is
 * the only entry point. It recreates every descriptor and looks up the brand when both company and
 * dealer codes are positive. It then either hides the three filters for origin codes 27 and 28 or
 * fills them through the private helpers. The helpers write into the instance properties, so the
 * order of steps matters: later assignments override earlier ones.
 */
using System.Collections.Generic;
using System;
using MelveLin.DTO.Requests.Geral.Compartilhado.SelKit;
using MelveLin.DTO.Results.Geral.Compartilhado.SelKit;
using MelveLin.Geral.Modulos;
using MelveLin.DTO.Models.Geral;

namespace MelveLin.Geral.Compartilhado.Modulo.SelKit
{
    public class SelKitPreparaModulo
    {
        /// <summary>
        /// Set only when Empresa and Revenda are both positive; otherwise it keeps the value from
        /// an earlier call on the same instance, or null, which ObterTipoKit then compares against.
        /// </summary>
        private String Marca { get; set; }
        private ComponentesVisiveis TipoKit { get; set; }
        private ComponentesVisiveis ProcurarPelo { get; set; }
        private ComponentesVisiveis TipoKitCadastro { get; set; }
        private ComponentesVisiveis Kit { get; set; }
        private ComponentesVisiveis DesKit { get; set; }
        private ComponentesVisiveis KitFabrica { get; set; }
        public SelKitPreparaResult CarregaDados(SelKitPreparaRequest Request)
        {
            TipoKit = new ComponentesVisiveis();
            ProcurarPelo = new ComponentesVisiveis();
            TipoKitCadastro = new ComponentesVisiveis();
            Kit = new ComponentesVisiveis();
            DesKit = new ComponentesVisiveis();
            KitFabrica = new ComponentesVisiveis();

            TipoKit.Caption = "Tipo do Kit";
            ProcurarPelo.Caption = "Procurar pelo";
            TipoKitCadastro.Caption = "Tipo do Kit no Cadastro de Kits";
            Kit.Caption = "Kit";
            DesKit.Caption = "Descrição";
            KitFabrica.Caption = "Cód. Kit Fábrica";

            // The request must be an IdentificadorBaseAtendimentoModel or derive from it, or this
            // cast throws InvalidCastException.
            IdentificadorBaseAtendimentoModel identificador = (IdentificadorBaseAtendimentoModel)Request;

            if (identificador.Empresa > 0 && identificador.Revenda > 0)
            {
                Marca = GerMarcaModulo.ObterMarca(identificador.Empresa, identificador.Revenda);
            }

            SelKitPreparaResult Retorno = new SelKitPreparaResult();

            switch (identificador.CodigoOrigem)
            {
                case 27:
                case 28:
                    {
                        TipoKit.Visible = false;
                        ProcurarPelo.Visible = false;
                        TipoKitCadastro.Visible = false;
                        break;
                    }
                default:
                    {
                        // ObterTipoKit sets TipoKitCadastro's visibility and index from the brand,
                        // but the block below overwrites both on this path, so only
                        // CodigoTipoKitSelecionado decides them.
                        ObterTipoKit(Request.ContratoDeRevisao, Request.Recall, Request.Modelo);
                        ObterProcurarPelo();
                        ObterTipoKitCadastro();

                        // A null FiltroCSP counts as false and leaves KitFabrica.Text unset.
                        if (Request.FiltroCSP.GetValueOrDefault())
                        {
                            KitFabrica.Text = "MAPETOY";
                        }

                        // For example, "1" shows TipoKitCadastro with index 3 (the "R" item); any
                        // other value, null included, hides it at index 0.
                        if (Request.CodigoTipoKitSelecionado == "1")
                        {
                            TipoKitCadastro.Visible = true;
                            TipoKitCadastro.ItemIndex = 3;
                        }
                        else
                        {
                            TipoKitCadastro.Visible = false;
                            TipoKitCadastro.ItemIndex = 0;
                        }

                        break;
                    }
            }

            // These three are visible on every path, including origins 27 and 28.
            Kit.Visible = true;
            DesKit.Visible = true;
            KitFabrica.Visible = true;

            Retorno.TipoKit = TipoKit;
            Retorno.ProcurarPelo = ProcurarPelo;
            Retorno.TipoKitCadastro = TipoKitCadastro;
            Retorno.Kit = Kit;
            Retorno.DesKit = DesKit;
            Retorno.KitFabrica = KitFabrica;

            return Retorno;
        }

        private void ObterTipoKit(bool? ContratoDeRevisao, bool? Recall, String Modelo)
        {
            this.TipoKit.Itens = CarregarFiltroTipoDoKit(Modelo);
            this.TipoKit.Visible = true;

            if (Marca == "FORD" || (Marca == "TOYO" && !ContratoDeRevisao.GetValueOrDefault(false) && !Recall.GetValueOrDefault(false)))
            {
                this.TipoKit.ItemIndex = 1;

                this.TipoKitCadastro.Visible = true;
                this.TipoKitCadastro.ItemIndex = 3;
            }
            else
            {
                this.TipoKit.ItemIndex = 0;

                this.TipoKitCadastro.Visible = false;
                this.TipoKitCadastro.ItemIndex = 0;
            }
        }

        /// <summary>
        /// Item 1's label adds the model only when it is non-empty; Modelo "X" gives "Fábrica -
        /// Apenas modelo: X".
        /// </summary>
        private List<ItemComponentesVisiveis> CarregarFiltroTipoDoKit(String Modelo)
        {
            return new List<ItemComponentesVisiveis>
                {
                    new ItemComponentesVisiveis(0, "Todos"),
                    new ItemComponentesVisiveis(1, "Fábrica" + (!string.IsNullOrEmpty(Modelo) ? " - Apenas modelo: " + Modelo : "")),
                    new ItemComponentesVisiveis(2, "Genéricos"),
                    new ItemComponentesVisiveis(3, "Chassi")
                };
        }

        /// <summary>
        /// Search mode defaults to index 0, "Início".
        /// </summary>
        private void ObterProcurarPelo()
        {
            this.ProcurarPelo.Itens = CarregarFiltroProcurarPelo();
            this.ProcurarPelo.ItemIndex = 0;
            this.ProcurarPelo.Visible = true;
        }

        private List<ItemComponentesVisiveis> CarregarFiltroProcurarPelo()
        {
            return new List<ItemComponentesVisiveis>
                {
                    new ItemComponentesVisiveis(0, "Início"),
                    new ItemComponentesVisiveis(1, "Meio"),
                    new ItemComponentesVisiveis(2, "Fim")
                };
        }

        /// <summary>
        /// Fills only the option list; the caller decides visibility and the selected index.
        /// </summary>
        private void ObterTipoKitCadastro()
        {
            this.TipoKitCadastro.Itens = CarregarFiltroTipoKitCadastro();
        }

        /// <summary>
        /// Each item holds an index, a one-letter code and a label, and the indexes match list
        /// positions, so ItemIndex 3 selects "R".
        /// </summary>
        private List<ItemComponentesVisiveis> CarregarFiltroTipoKitCadastro()
        {
            return new List<ItemComponentesVisiveis>
            {
                new ItemComponentesVisiveis(0, "A", "Acessórios"),
                new ItemComponentesVisiveis(1, "C", "Conjunto"),
                new ItemComponentesVisiveis(2, "K", "Kit / Kit Fechado"),
                new ItemComponentesVisiveis(3, "R", "Revisão"),
                new ItemComponentesVisiveis(4, "O", "Outros / Diversos")
            };
        }
    }
}
