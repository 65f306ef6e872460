/*
 * Backs the screen for recording and editing defective parts: it loads a stored part for display,
 * validates the screen's input, and writes new or changed rows through OfiPecaDefeituosaModulo.
 * The screen works with the public item code (ITEM_ESTOQUE_PUB) while the stored row holds the
 * internal ITEM_ESTOQUE, so loading translates internal to public and both writes translate public
 * back to internal, taking CODIGO_TRIBUTACAO_S from the same item row. Both writes run
 * ValidaDadosPecaDefeituosa first, so rejected input raises BeltaroException before any lookup or
 * write. IsNumber is a separate static helper for numeric text.
 */
namespace MelveLin.Pecas.Modulos
{
    using Infra.Modulos;
    using System;
    using System.Linq;
    using MelveLin.DTO.Models.Oficina;
    using MelveLin.DTO.Models.Pecas;
    using MelveLin.ExceptionManager;
    using MelveLin.Geral.Modulos;
    using MelveLin.Oficina.Modulo;
    using MelveLin.Utils;
    using MelveLin.Utils.CNPComponentes;

    public class IncluiPecaDefeituosaModulo : BaseModulo
    {
        /// <summary>
        /// Loads the stored part by the request's Empresa, Revenda, Contato, NroSg, NroOs and
        /// ItemEstoque. Empresa, Revenda and NroOs in the result are echoed from the request, and
        /// the other fields come from the stored row.
        /// </summary>
        public InicializaTelaPecaDefeituosaResult InicializaInformacoesAlteracaoPecaDefeituosa(InicializaTelaPecaDefeituosaRequest request)
        {
            InicializaTelaPecaDefeituosaResult result   = new InicializaTelaPecaDefeituosaResult();
            
            ObterRegistroOfiPecaDefeituosaRequestModel registroBusca    = new ObterRegistroOfiPecaDefeituosaRequestModel
            {
                Empresa     = request.Empresa,
                Revenda     = request.Revenda,
                Contato     = request.Contato,
                NroSg       = request.NroSg,
                NroOs       = request.NroOs,
                ItemEstoque = request.ItemEstoque,
            };

            OfiPecaDefeituosaModel peca = new OfiPecaDefeituosaModulo().ObterRegistroOfiPecaDefeituosa(registroBusca);

            // The public code is looked up from the stored row's ItemEstoque, not the request's.
            result.CodItem = DbContext.ObterScalar<string>(@" Select ITEM_ESTOQUE_PUB from PEC_ITEM_ESTOQUE
                                                               where EMPRESA = :Empresa
                                                                 and ITEM_ESTOQUE = :ItemEstoque", 
                                                            new { Empresa = request.Empresa, ItemEstoque = peca.ItemEstoque });
            result.SituacaoPeca      = peca.Situacao;
            result.SituacaoEnvio     = peca.SituacaoEnvio;
            result.Defeito           = peca.Defeito;
            result.TipoGarantia      = peca.TipoGarantia;
            result.Fornecedor        = peca.Fornecedor;
            result.DataVenda         = peca.DtaVenda;
            result.NroSg             = peca.NroSg;
            result.Quantidade        = peca.Quantidade;
            result.ValorUnitario     = peca.PrcUnitario;
            result.Empresa           = request.Empresa;
            result.Revenda           = request.Revenda;
            result.NroOs             = request.NroOs;

            return result;
        }

        /// <summary>
        /// Raises BeltaroException for the first failing check, in the order NroSg, quantity, unit
        /// value, item code, blank NroSg, part situation and shipping situation; returning normally
        /// means all checks passed. Empresa and Revenda are used only to fetch marca for the NroSg
        /// message.
        /// </summary>
        private void ValidaDadosPecaDefeituosa(ValidaDadosPecaDefeituosa model)
        {
            // marca is fetched on every call but read only when NroSg is null.
            string marca        = GerMarcaModulo.ObterMarca(model.Empresa, model.Revenda);
            // Passed on to CNPUtils.Trim below as a true/false Oracle flag.
            string dataBaseUsed = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";

            // NroSg is required; RALRETOR, CHRY and JEEP dealers see it named "Nro.SG", others "Nro.
            // Solicitação".
            if (model.NroSg == null)
            {
                if(marca == "RALRETOR" || marca == "CHRY" || marca == "JEEP")
                {
                    throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "Nro.SG"));
                }
                else
                {
                    throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "Nro. Solicitação"));
                }
            }

            // Zero counts as missing: any value whose absolute size is under 0.0001 is rejected,
            // e.g. 0.00005 fails while -2 passes, because the test uses Math.Abs.
            if (Math.Abs(model.Quantidade) < 0.0001f)
            {
                throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "Qtde."));
            }

            if (Math.Abs(model.ValorUnitario) < 0.0001f)
            {
                throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "Valor Unitário"));
            }

            if (string.IsNullOrEmpty(model.CodItem))
            {
                throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "Código Item"));
            }

            // Catches an NroSg that is present but blank after trimming, which the null test above
            // lets through.
            if (string.IsNullOrWhiteSpace(CNPUtils.Trim(model.NroSg, dataBaseUsed == "ORACLE")))
            {
                throw new BeltaroException("O número da Solicitação de Garantia deve ser informado.");
            }

            if (model.SituacaoPeca == null)
            {
                throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "Situação da Peça"));
            }

            if (model.SituacaoEnvio == null)
            {
                throw new BeltaroException(string.Format("O campo {0} deve ser preenchido.", "Situação do Envio"));
            }
        }

        /// <summary>
        /// Validates, resolves CodItem to the internal item and its tax code within the same
        /// Empresa, builds the row from the screen values and inserts it through
        /// OfiPecaDefeituosaModulo.
        /// </summary>
        public string RealizaInclusaoPecaDefeituosa(RealizaInclusaoPecaDefeituosaModel model)
        {
            ValidaDadosPecaDefeituosa(new ValidaDadosPecaDefeituosa
            {
                Empresa         = model.Empresa,
                Revenda         = model.Revenda,
                NroSg           = model.NroSg,
                Quantidade      = model.Quantidade,
                ValorUnitario   = model.ValorUnitario,
                CodItem         = model.CodItem,
                SituacaoPeca    = model.SituacaoPeca,
                SituacaoEnvio   = model.SituacaoEnvio,
            });

            PecItemEstoqueModel itemEstoque = DbContext.Obter<PecItemEstoqueModel>
                (
                    @"Select ITEM_ESTOQUE ItemEstoque, CODIGO_TRIBUTACAO_S CodigoTributacaoS
                     from PEC_ITEM_ESTOQUE
                    where EMPRESA = :Empresa
                      and ITEM_ESTOQUE_PUB = :CodItem", 
                    new { model.Empresa, model.CodItem }
                );

            OfiPecaDefeituosaModel registro = new OfiPecaDefeituosaModel
            {
                Empresa         = model.Empresa,
                Revenda         = model.Revenda,
                Contato         = model.Contato,
                NroSg           = model.NroSg,
                ItemEstoque     = itemEstoque.ItemEstoque,
                Quantidade      = model.Quantidade,
                PrcUnitario     = model.ValorUnitario,
                Situacao        = model.SituacaoPeca.Value,
                Defeito         = model.Defeito,
                Fornecedor      = model.Fornecedor,
                TipoGarantia    = model.TipoGarantia,
                CodigoTributacao= itemEstoque.CodigoTributacaoS,
                DtaVenda        = model.DataVenda,
                NroOs           = model.NroOs,
                SituacaoEnvio   = model.SituacaoEnvio
            };

            new OfiPecaDefeituosaModulo().CriaRegistroOfiPecaDefeituosa(registro);

            return "SG/Item não existem na tabela de Espelhos importados.";
        }

        /// <summary>
        /// Validates like the inclusion, reads the stored part by its original key (so the columns
        /// the screen does not show are kept), applies the screen's values, resolving the public
        /// item code to the stock item and its tax code, and rewrites the row.
        /// </summary>
        public string RealizaAlteracaoPecaDefeituosa(RealizaAlteracaoPecaDefeituosaModel model)
        {
            ValidaDadosPecaDefeituosa(new ValidaDadosPecaDefeituosa
            {
                Empresa         = model.Empresa,
                Revenda         = model.Revenda,
                NroSg           = model.NroSg,
                Quantidade      = model.Quantidade,
                ValorUnitario   = model.ValorUnitario,
                CodItem         = model.CodItem,
                SituacaoPeca    = model.SituacaoPeca,
                SituacaoEnvio   = model.SituacaoEnvio,
            });

            OfiPecaDefeituosaBaseModel original = model.RegistroOriginal;

            OfiPecaDefeituosaModulo ofiPecaDefeituosaModulo = new OfiPecaDefeituosaModulo();
            // A null RegistroOriginal skips the lookup and ends in the not-found exception below.
            OfiPecaDefeituosaModel registro = original == null ? null : ofiPecaDefeituosaModulo.ObterRegistroOfiPecaDefeituosa(new ObterRegistroOfiPecaDefeituosaRequestModel
            {
                Empresa     = original.Empresa,
                Revenda     = original.Revenda,
                Contato     = original.Contato,
                NroSg       = original.NroSg,
                ItemEstoque = original.ItemEstoque,
            });

            if (registro == null)
            {
                throw new BeltaroException("Peça defeituosa não encontrada para alteração.");
            }

            PecItemEstoqueModel itemEstoque = DbContext.Obter<PecItemEstoqueModel>
                (
                    @"Select ITEM_ESTOQUE ItemEstoque, CODIGO_TRIBUTACAO_S CodigoTributacaoS
                     from PEC_ITEM_ESTOQUE
                    where EMPRESA = :Empresa
                      and ITEM_ESTOQUE_PUB = :CodItem",
                    new { model.Empresa, model.CodItem }
                );

            // Contato is not assigned here, so the stored value is kept.
            registro.Empresa          = model.Empresa;
            registro.Revenda          = model.Revenda;
            registro.NroSg            = model.NroSg;
            registro.ItemEstoque      = itemEstoque.ItemEstoque;
            registro.CodigoTributacao = itemEstoque.CodigoTributacaoS;
            registro.Quantidade       = model.Quantidade;
            registro.PrcUnitario      = model.ValorUnitario;
            registro.Situacao         = model.SituacaoPeca;
            registro.SituacaoEnvio    = model.SituacaoEnvio;
            registro.Defeito          = model.Defeito;
            registro.TipoGarantia     = model.TipoGarantia;
            registro.Fornecedor       = model.Fornecedor;
            registro.DtaVenda         = model.DataVenda;
            registro.NroOs            = model.NroOs;

            // The original key is passed alongside the edited row, and the resulting message is
            // returned to the caller unchanged.
            return ofiPecaDefeituosaModulo.AlteraRegistroOfiPecaDefeituosa(registro, original);
        }

        /// <summary>
        /// Drops every comma and dot and then calls int.TryParse, so separators are ignored:
        /// "1.234,56" becomes "123456" and returns true, while "12a" or a value past int range such
        /// as "9999999999" returns false. A null input throws at Replace before any parsing.
        /// </summary>
        public static bool IsNumber(string input)
        {
            input = input.Replace(",", "").Replace(".", "");
            int intValue;
            return int.TryParse(input, out intValue);
        }
    }
}
