/*
 * Reads the card settings stored in GER_CARDS_USUARIOS and decides which cards a user may open. A
 * card is granted when it is active and the user is not named in its comma-separated user field.
 * ObterPermissoes checks each card with its own database read. For the VW brand, ObterRegistros
 * replaces three card names by their position in the list.
 */
using System.Linq;
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Modulos;
using Microsoft.IdentityModel.Tokens;
using System.Collections.Generic;
using System;

namespace MelveLin.Geral.Modulos
{
    public class GerCardUsuariosModulo : BaseModulo
    {
        /// <summary>
        /// Shared select whose aliases match the model properties. ObterRegistro appends its WHERE
        /// clause to this text.
        /// </summary>
        private readonly string _sqlSelect = @"SELECT 
										CARD Card,
										NOME Nome,
										DESCRICAO Descricao,
										ATIVO Ativo,
										USUARIOS Usuarios
									FROM 
										GER_CARDS_USUARIOS";

        public List<GerCardsUsuariosModel> ObterRegistros(int empresa, int revenda)
        {
            var marca = new GerRevendaModulo().ObterMarca(empresa, revenda);

            var result = DbContext.ObterLista<GerCardsUsuariosModel>(_sqlSelect);

            if (marca == "VW")
                AlteraNomesModuloVolkswagem(result);

            return result;
        }

        /// <summary>
        /// Renames by position in the result, overwriting indexes 1, 2 and 3. It needs at least
        /// four rows and depends on the order in which the rows come back.
        /// </summary>
        private static void AlteraNomesModuloVolkswagem(List<GerCardsUsuariosModel> result)
        {
            result[1].Nome = "Fluxo Atendimento Avançado";
            result[2].Nome = "Fluxo Oficina";
            result[3].Nome = "Venda Externa Peças";
        }

        private GerCardsUsuariosModel ObterRegistro(int card)
        {
            string sql = $@"{_sqlSelect}
							WHERE
							    CARD = :card";

            return DbContext.Obter<GerCardsUsuariosModel>(sql, new { card });
        }

        public bool ObterPermissaoAcessoCard(GerCardsUsuarios card, int usuario)
        {
            var model = ObterRegistro((int)card);
            // A null or empty user list excludes no one, so access follows the active flag alone.
            if (model.Usuarios.IsNullOrEmpty())
                return model.Ativo == 'S';

            // Otherwise the list works as an exclusion list compared as exact strings. With
            // Usuarios "10,25", user 25 matches and is denied, while user 7 is allowed when Ativo
            // is 'S'. A value of "10, 25" would hold " 25", which does not match 25.
            return !(model?.Usuarios?.Split(",").Contains(usuario.ToString()) ?? true) && model.Ativo == 'S';
        }

        /// <summary>
        /// Builds all sixteen flags, issuing one query per card.
        /// </summary>
        public PermissoesCards ObterPermissoes(int usuario) =>
             new PermissoesCards
             {
                 Autoshop = ObterPermissaoAcessoCard(GerCardsUsuarios.Autoshop, usuario),
                 ModuloOficina = ObterPermissaoAcessoCard(GerCardsUsuarios.ModuloOficina, usuario),
                 ModuloVeiculos = ObterPermissaoAcessoCard(GerCardsUsuarios.ModuloVeiculos, usuario),
                 ModuloPecas = ObterPermissaoAcessoCard(GerCardsUsuarios.ModuloPecas, usuario),
                 ModuloFabrica = ObterPermissaoAcessoCard(GerCardsUsuarios.ModuloFabrica, usuario),
                 ModuloRelatorios = ObterPermissaoAcessoCard(GerCardsUsuarios.ModuloRelatorios, usuario),
                 AcessosSistemas = ObterPermissaoAcessoCard(GerCardsUsuarios.AcessosSistemas, usuario),
                 AprovacaoPropostas = ObterPermissaoAcessoCard(GerCardsUsuarios.AprovacaoPropostas, usuario),
                 AvaliacaoSeminovos = ObterPermissaoAcessoCard(GerCardsUsuarios.AvaliacaoSeminovos, usuario),
                 ConsultaEstoque = ObterPermissaoAcessoCard(GerCardsUsuarios.ConsultaEstoque, usuario),
                 ConsultaGerencial = ObterPermissaoAcessoCard(GerCardsUsuarios.ConsultaGerencial, usuario),
                 ManutencaoUsuario = ObterPermissaoAcessoCard(GerCardsUsuarios.ManutencaoUsuario, usuario),
                 RelatorioPlanoContas = ObterPermissaoAcessoCard(GerCardsUsuarios.RelatorioPlanoContas, usuario),
                 Uber = ObterPermissaoAcessoCard(GerCardsUsuarios.Uber, usuario),
                 VisualizacaoOs = ObterPermissaoAcessoCard(GerCardsUsuarios.VisualizacaoOs, usuario),
                 ConsultaCustoVeiculo = ObterPermissaoAcessoCard(GerCardsUsuarios.ConsultaCustoVeiculo, usuario)
             };

        /// <summary>
        /// Writes Ativo and Usuarios to the row whose CARD matches model.Card. It returns the same
        /// message whatever number of rows was updated.
        /// </summary>
        public string AtualizarRegistro(GerCardsUsuariosModel model)
        {
            var sql = "UPDATE GER_CARDS_USUARIOS SET ATIVO = :Ativo, USUARIOS = :Usuarios WHERE CARD = :Card";
            DbContext.Execute(sql, model, null, true);
            return "Registro Atualizado com sucesso!";
        }
    }
}
