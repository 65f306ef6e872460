/*
 * Reads vehicle optional-equipment records from the database and returns them either as mapped
 * model lists or as SelRegistro selection helpers. The list methods pass SQL and an anonymous
 * parameter object to DbContext.ObterLista. The SelRegistro methods each fill a helper with a
 * query, key and description captions, field and record separators and the caller's current
 * selection, call execute on it and return the filled helper. The only shared state is the
 * DbContext that the class gets from BaseModulo.
 */
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;

namespace MelveLin.Veiculo.Modulo
{
    public class VeiOpcionalModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the other constructor with a null context, so whatever BaseModulo does with a
        /// missing context applies here.
        /// </summary>
        public VeiOpcionalModulo() : this(null) { }
        public VeiOpcionalModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Lists tower optionals (TORRE = 'S'). pEmpresa takes priority over pEmpresaIn, and when
        /// neither is given there is no company filter at all. Rows are not made distinct, so an
        /// optional linked to several models appears once per link.
        /// </summary>
        public List<VeiOpcionalSimplesModel> ObterOpcionalSimplesTorrePorModelo(int? pEmpresa = null, string pEmpresaIn = null)
        {
            string qEmpresa = string.Empty;
            // The comparison on a nullable int is false for null, so both null and 0 fall through
            // to pEmpresaIn.
            if (pEmpresa > 0)
                qEmpresa = " and VOM.EMPRESA = :Empresa ";
            else if (!string.IsNullOrEmpty(pEmpresaIn))
            {
                var empresas = new List<string>();
                foreach (var item in pEmpresaIn.Split(','))
                {
                    // Each comma-separated item is stripped of spaces and single quotes and kept
                    // only if it parses as an int. For example, "'1', 2,x" becomes the list 1,2.
                    // Rewriting each value from the parsed int means only digits reach the IN
                    // clause.
                    if (int.TryParse(item.Trim().Trim('\''), out int empresa))
                        empresas.Add(empresa.ToString());
                }
                qEmpresa = " and VOM.EMPRESA in (" + string.Join(",", empresas) + ")";
            }

            string query = @"Select  VO.OPCIONAL Opcional,
                                    VO.DES_OPCIONAL Descricao
                            From VEI_OPCIONAL VO
                                inner join VEI_OPCIONAL_MODELO VOM on
                                    (VO.OPCIONAL = VOM.OPCIONAL)
                            Where VO.TORRE = 'S'                            
                            " + qEmpresa;

            // Empresa is always bound, even when the filter uses the IN list or there is no
            // filter.
            return DbContext.ObterLista<VeiOpcionalSimplesModel>(query, new { Empresa = pEmpresa });
        }

        /// <summary>
        /// Lists every optional regardless of company; pFiltro supplies only the preselected
        /// entries. The key is numeric, with fields joined by "." and records by ",".
        /// </summary>
        public SelRegistro SelRegistroOpcional(SelRegistroOpcionalRequest pFiltro, bool multiplaEscolha = false)
        {
            string sql = " select OPCIONAL, DES_OPCIONAL " +
                            "   from VEI_OPCIONAL " +
                         "order by DES_OPCIONAL   ";

            SelRegistro helper = new()
            {
                fChaveTipoString = false,
                fCampoChave = "Cód.",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = sql,
                Colunas = new string[] { "Cód.", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };

            helper.execute();
            return helper;
        }

        /// <summary>
        /// Uses a composite string key of Modelo;Opcional, with ":" between fields and "#" between
        /// records. The company is written into the SQL text instead of being bound, and ORDER BY
        /// 1, 2 sorts by model and then by optional.
        /// </summary>
        public SelRegistro SelRegistroModeloOpcional(SelRegistroOpcionalRequest pFiltro, bool multiplaEscolha = false)
        {
            var sql =
                    $" SELECT VOM.MODELO, VOM.OPCIONAL, VOM.OPCIONAL_PUB, VOP.DES_OPCIONAL" +
                    "                                     FROM VEI_OPCIONAL_MODELO VOM " +
                    "                                          inner join VEI_OPCIONAL VOP on (VOM.OPCIONAL = VOP.OPCIONAL)" +
                    $"                                     WHERE VOM.EMPRESA = {pFiltro.Empresa}" +
                    "                                     ORDER BY 1, 2   ";

            SelRegistro helper = new()
            {
                fChaveTipoString = true,
                fCampoChave = "Modelo;Opcional",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ":",
                fSeparadorRegistro = "#",
                fCommandText = sql,
                Colunas = new string[] { "Modelo", "Opcional", "Opcional Pub.", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };

            helper.execute();
            return helper;
        }

        public bool ExisteRegistro(int pOpcional, System.Data.IDbTransaction transaction = null)
        {
            // Passing the transaction runs the check inside the caller's open transaction.
            return base.ExisteRegistro(@"VEI_OPCIONAL", "OPCIONAL = :Opcional", new { Opcional = pOpcional }, transaction);
        }

        /// <summary>
        /// Returns the optionals recorded for a chassis on its service sheet, together with the
        /// model's public optional code. A null price becomes 0. The left join to the edition table
        /// selects no columns, and DISTINCT removes any duplicate rows that join might produce.
        /// </summary>
        public List<OpcionaisEntradaDeVeiculosModel> ObterOpcionaisEntradaVeiculos(string chassi)
        {
            var query = @" select distinct m.opcional_pub OpcionalPub, f.opcional Opcional, o.des_opcional DesOpcional, 
                                coalesce(f.val_opcional, 0) ValOpcional
                           from ofi_ficha_opcional f 
                          inner join ofi_ficha_seguimento s 
                            on (s.chassi   = f.chassi) 
                          inner join vei_opcional_modelo m 
                            on (m.empresa  = f.empresa and
                                m.modelo   = f.modelo  and
                                m.opcional = f.opcional)
                          inner join vei_opcional o 
                            on (o.opcional = m.opcional)
                          left outer join vei_opcional_modelo_edicao e 
                            on (e.empresa  = f.empresa  and
                                e.modelo   = f.modelo   and
                                e.opcional = f.opcional and
                                e.ano_modelo = s.ano_modelo and
                                e.edicao   = s.edicao) 
                          where f.empresa  = s.empresa 
                            and f.chassi = :chassi ";
            return DbContext.ObterLista<OpcionaisEntradaDeVeiculosModel>(query, new { chassi });
        }

        public SelRegistro SelRegistroTorre(SelRegistroModeloModel request)
        {
            // Binds Empresa and Modelo from properties of the request object. Only single
            // selection is allowed, and the list is limited to tower optionals linked to that
            // company and model.
            SelRegistro helper = new()
            {
                fChaveTipoString = false,
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCampoChave = "Torre",
                fCampoDescricao = "Descrição",
                Colunas = new string[] { "Torre", "Descrição" },

                fCommandText = @"  SELECT  VOP.OPCIONAL,
                                            VOP.DES_OPCIONAL
                                    FROM    VEI_OPCIONAL VOP
                                    INNER   JOIN VEI_OPCIONAL_MODELO VOM
                                    ON      VOM.OPCIONAL = VOP.OPCIONAL
                                    WHERE   VOM.EMPRESA = :Empresa
                                    AND     VOM.MODELO  = :Modelo
                                    AND     VOP.TORRE = 'S'",
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = request.Selecionados,
                Parameters = request,
            };

            helper.execute();
            return helper;
        }
    }
}
