/*
 * Builds the list of MenuUsuario entries that a client app is allowed to show, picking a base list
 * from the requested parent menu and then, for the main, report and factory apps, appending
 * further entries. MenusLiberados chooses the base list, and AdicionaMenusListener extends it by
 * calling helpers that each pass a fixed id array to AddMenusRange, which turns every id into an
 * entry with a "menu/{id}/{app}" route. Most helpers are gated by flags read from the class
 * (MarcaGm, MarcaFord, marcaSelrozo and others), so the result depends on the current company's
 * settings, and all of them append to the same list the caller passed in. Some checks go to the
 * database or other modules: TeleAtendimentoAtivo counts TEL_PARAMETRO rows for the current
 * empresa and revenda, and projetoP718Ativo asks gerProjetosModulo about project "P718" for the
 * dealer's brand. A few query methods also check a user's menus or functions.
 */
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using MelveLin.DTO;
using MelveLin.Geral;
using MelveLin.Utils.Enums;
using System;
using System.Net.NetworkInformation;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.ComponentModel.DataAnnotations;
using QRCoder;
using Newtonsoft.Json;
using System.Xml.Serialization;
using Newtonsoft.Json.Linq;
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils.Geral;
using MelveLin.SisLog;
using System.Linq.Expressions;
using System.IO.Compression;
using System.Net.Http.Json;
using System.Text.Json;
using MimeKit;

namespace MelveLin.Geral.Modulos.Cadastro.Usuarios
{
    public partial class UsuariosModulo : BaseModulo
    {
        /// <summary>
        /// Reports whether project "P718" is enabled for the brand of the current empresa and
        /// revenda, in two steps: first resolve the brand, then validate the project against it.
        /// </summary>
        public bool projetoP718Ativo()
        {
            // GetValueOrDefault yields the default value when empresa holds none, so the brand
            // lookup runs with that value instead of throwing.
            var marca = gerRevendaModulo.ObterMarca(empresa!.GetValueOrDefault(), revenda);
            // Only Projeto and Marca are set on the model, so the validation decides on that pair
            // alone.
            return gerProjetosModulo.ValidaGerProjeto(new MelveLin.DTO.Models.Geral.GerProjetosModel { Projeto = "P718", Marca = marca });
         }

        /// <summary>
        /// Verifica se usuário tem menu referente a funcionalidade do AutoShopCentralizado
        /// </summary>
        /// <param name="usuario">Usuário que se deseja verificar</param>
        /// <returns></returns>
        public bool UsuarioPossuiAcessoMenusAutoshop(int usuario)
        {
            // The candidate list comes from MenusAutoShopCentralizados(false) and is filtered for
            // the user by ObtemMenusUsuario; thanks to the null-conditional, a null result makes
            // the comparison null > 0, which is false, so the method returns false instead of
            // throwing.
            return ObtemMenusUsuario(usuario, MenusAutoShopCentralizados(false), false)?.Count > 0;
        }

        /// <summary>
        /// Valida se um usuário tem a função X
        /// </summary>
        /// <param name="usuario">Usuario a ser verificado</param>
        /// <param name="funcao">Função a ser verificada</param>
        /// <returns></returns>
        public bool UsuarioPossuiFuncao(int usuario, int funcao)
        {
           // A new FuncoesGerais is created on each call and the permission answer is returned
           // unchanged.
           return new FuncoesGerais().PermissaoFuncao(usuario, funcao);
        }

        /// <summary>
        /// Busca os Menus liberados para o menu principal.
        /// </summary>
        /// <param name="menuPai">Menu Pai referente ao App relacionado </param>
        /// <param name="usuario">Usuário no caso de usar no menu Auto Shop Centralizado</param>
        /// <param name="listener">Indica se será trabalhado o listener</param>
        /// <returns></returns>
        public List<MenuUsuario> MenusLiberados(int menuPai = 0, int? usuario = null, bool listener = true)
        {
            // Assigned on every branch of the switch, including default, so the method never
            // returns an unassigned list.
            List<MenuUsuario> menusUser;
            // Only Relatorios, Fabrica and the default branch honour listener. LdvSelrozo,
            // AutoShop2 and AutoShopCentralizado return their fixed lists whatever listener is.
            switch (menuPai)
            {
                // Starts from one fixed report entry; with listener on, the long report id list is
                // appended after it, each tagged with the Relatorios app.
                case (int)ApplicationEnum.GestaoRelatorios:
                    menusUser = MenusAppRelatorio();
                    if (listener)
                        AdicionaMenusListener(menusUser, UsuariosApps.Relatorios);
                    break;
                case (int)ApplicationEnum.LdvSelrozo:
                    menusUser = MenusLDVSelrozo();
                    break;
                // The factory base list is extended by brand-specific entries or, when no brand
                // flag applies, by the general factory list.
                case (int)ApplicationEnum.Fabrica:
                    menusUser = MenusFabrica();
                    if (listener)
                        AdicionaMenusListener(menusUser, UsuariosApps.MenusFabrica);
                    break;
                case (int)ApplicationEnum.AutoShop2:
                    menusUser = MenusAutoShop2();
                    break;
                case (int)ApplicationEnum.AutoShopCentralizado:
                    // The usuario argument is used only here; every other branch ignores it.
                    menusUser = MenusAutoShopCentralizados(true, usuario);
                    break;
                // Any menuPai not matched above, including the default value 0, falls through to
                // the main app's menus.
                default:
                    menusUser = MenusMelveLinPrincipal();
                    if (listener)
                        AdicionaMenusListener(menusUser, UsuariosApps.MelveLinPrincipal);
                    break;
            }
            // With listener false, Relatorios returns only its single base entry and the main and
            // factory apps return only their base lists.
            return menusUser;
        }

        /// <summary>
        /// Busca a descrição do menu para montagem do objeto
        /// </summary>
        /// <param name="menus">Array de menu que deseja montar</param>
        /// <param name="menusUser">Lista de menuUsuario que sera incluido na mesma</param>
        /// <param name="app">Nome do app que será incluido na lista MenusUsuario</param>
        private void AddMenusRange(int[] menus, List<MenuUsuario> menusUser, UsuariosApps app)
        {
            // The app name stored in each entry comes from ObterDescricao, while the route uses
            // the enum identifier through ToString, so the two strings can differ for the same
            // app.
            string nomeApp = app.ObterDescricao();
            foreach (int menu in menus)
            {
                // The route is built as "menu/{id}/{enum name}". For example, 96510 with
                // MelveLinPrincipal gives "menu/96510/MelveLinPrincipal". Entries are appended in
                // array order and duplicates are not removed, so an id listed twice yields two
                // entries.
                menusUser.Add(new MenuUsuario(menu.ToString(), "", "", "menu/" + menu.ToString() + "/" + app.ToString(), nomeApp));
            }
        }
        /// <summary>
        /// General factory menus, added with no flag check; AdicionaMenusListener calls this only
        /// as a fallback when no brand-specific helper added anything.
        /// </summary>
        private void AddMenusFabrica(List<MenuUsuario> menusUser)
        {
            // The ids are not all in ascending order, and the resulting entries keep exactly this
            // array order because AddMenusRange appends in sequence.
            AddMenusRange(new int[] { 40160, 40161, 40170, 40176, 40180, 40210, 40224, 40226,40228, 40231, 40232, 40233, 40234,
            40236, 40238, 40239, 40245, 40265, 40255, 40281, 40291, 40292, 40293, 40294, 40296, 40297, 40299, 40287, 40320, 40331,
            40333, 40335, 40342, 40343, 40344, 40345, 40348, 40349, 40354, 40355, 40356, 40380, 40381, 40382, 40386, 40387, 40388,
            40360, 40370, 40411, 40412, 40421, 40425, 40431, 40432, 40442, 40495, 40520, 40550, 40590, 40611, 41015, 42062, 42064,
            42066, 42070, 42080, 42402, 42403, 42404, 42405, 42410, 42415, 42416, 42503, 42506, 42507, 42510, 42515, 42520,
            42605, 42610, 42613, 42615, 42616, 42617, 42710, 42720, 42730, 42750, 42770, 42780, 42755, 42758, 42794, 42797, 42805,
            42810, 42825, 42955, 42957, 42958, 42961, 42965, 42990, 44020, 44107, 44110, 44120, 44130, 44140, 44210, 44215, 44230,
            44060, 44385, 44395, 44420, 44425, 44485, 44495, 44508, 44509, 44510, 44552, 44553, 44554, 44555, 44556, 44563, 44565,
            44568, 44569, 44560, 44572, 44573, 44574, 44575, 44578, 44995, 44997, 44584, 44585, 44589, 44591, 44602, 44590, 44597,
            44519, 44520, 44521, 44542, 44720, 44545, 44820, 44821, 44822, 44828, 44547, 44548, 44549, 44551, 44558, 44524, 44527,
            44530, 44532, 44533, 44535, 44536, 44537, 44540, 44543, 44539, 44541, 44538, 44583, 44588, 45335, 45336, 44616, 45330,
            45331, 44596, 44598, 44595, 44608, 44609, 44610, 44611, 44612, 44613, 44614, 44615, 44629, 44630, 44631, 44633, 44634,
            44635, 44639, 44640, 44641, 44647, 44648, 44649, 44650, 44651, 44654, 44655, 44656, 44667, 44668, 44671, 44672, 44673,
            44674, 44675, 44676, 44677, 44682, 44683, 44684, 44685, 44688, 44689, 44690, 44691, 44692, 44693, 44694, 44698, 44699,
            44701, 44625, 44844, 44621, 44622, 44661, 44662, 44663, 44678, 44681, 44697, 44708, 44709, 44710, 44738, 44744, 44748,
            44760, 44765, 44766, 44768, 44775, 44777, 44780, 44792, 44799, 44891, 44920, 44950, 44955, 44960, 44964, 44965, 44966,
            44967, 44968, 44971, 44972, 44973, 44974, 44975, 44976, 44980, 44990, 45262, 45265, 45266, 45267, 45269, 45272, 45274,
            45275, 45277, 45279, 46505, 46510, 46515, 46610, 46611, 46620, 46710, 46720, 46730, 46801, 46802, 46810, 46900, 47220,
            47240, 47251, 47315, 47320, 47410, 47420, 47900, 48411, 48421, 48499, 48510, 48591, 48592, 48593, 48594, 48595, 48596,
            48597, 48598, 48599, 48607, 48610, 48612, 48630, 48669, 48671, 48673, 48680, 48675, 48678, 48654, 48655, 48666, 48674,
            48705, 48810, 49100, 49202, 49203, 49205, 49211, 49212, 49213, 49214, 49215, 49218, 49224, 49225, 49227, 49229, 49231,
            49233, 49235, 49236, 49240, 49242, 49244, 49248, 49249, 49239, 49241, 49254, 49256, 49261, 49262, 49264, 49266, 49268,
            49269, 49270, 49272, 49273, 49274, 49277, 49278, 49283, 49284, 49286, 49297, 49311, 49430, 49445}, menusUser, UsuariosApps.MenusFabrica);
        }
        /// <summary>
        /// Adds the GM factory menus only when MarcaGm is true; the brand helpers are independent,
        /// so a dealer with several brand flags gets every matching set, one after another.
        /// </summary>
        private void AddMenusFabricaGM(List<MenuUsuario> menusUser)
        {
            if (MarcaGm)
                AddMenusRange(new int[] { 41110, 41120, 41130, 41140, 41151, 41191, 41192, 41193, 41194,
                41195, 41196, 41198, 41199, 41210, 41220, 41230, 41240, 41250, 41251, 41252, 41253,
                41254, 41255, 41256, 41257, 41258, 41282, 41283, 41284, 41285, 41291, 41293, 41295,
                41310, 41320, 41330, 41340, 41380, 41390, 41410, 41420, 41430, 41440, 41450, 41453,
                41454, 41457, 41510, 41520, 41530, 41540, 41547, 41581, 41582, 41587, 41588, 41591,
                41610, 41620, 41700, 41799, 41804, 41805, 41817, 41820, 41860, 41861, 41862, 41863,
                41864, 41866, 41868, 41870, 41881, 41886, 41888, 41890}, menusUser,UsuariosApps.MenusFabricaGM);
        }
        /// <summary>
        /// Same pattern as the GM helper, gated by MarcaRennotia and tagged with the Rennotia
        /// factory app.
        /// </summary>
        private void AddMenusFabricaRennotia(List<MenuUsuario> menusUser)
        {
            if (MarcaRennotia)
                AddMenusRange(new int[] { 230220, 230321, 230322, 230371, 230372, 230381, 230382,
                230383, 230384, 230390, 230466, 230467, 230475, 230485, 230520, 230526, 230527, 230528,
                230529, 230545, 230546, 230547, 230550, 230553, 230705, 230710, 230715, 230720,
                233100, 233110, 233955, 233965, 233970}, menusUser, UsuariosApps.MenusFabricaRennotia);
        }
        /// <summary>
        /// Gated by MarcaHd; its entries are tagged with the HD factory app, so their routes end in
        /// "/MenusFabricaHD".
        /// </summary>
        private void AddMenusFabricaHD(List<MenuUsuario> menusUser)
        {
            if (MarcaHd)
                AddMenusRange(new int[] { 250230, 250420, 250425, 250430, 250435, 250440, 250445, 250450,
                250455, 250460, 250465, 250468, 250477, 250480, 250485, 250800, 254985, 254990}, menusUser, UsuariosApps.MenusFabricaHD);
        }
        /// <summary>
        /// Uses MarcaFord, the same flag as AddMenusFordSeis, so a Ford dealer receives both these
        /// factory entries and the three main-app entries.
        /// </summary>
        private void AddMenusFabricaFord(List<MenuUsuario> menusUser)
        {
            if (MarcaFord)
                AddMenusRange(new int[] { 43410, 43420, 43430, 43467, 43468, 43469, 43474, 43475, 43476,
                43480, 43482, 43485, 43503, 43506, 43507, 43510, 43520, 43550, 43551, 43564, 43567,
                43607, 43608, 43609, 43615, 43618, 43625, 43628, 43630, 43640, 43711, 43712,
                43713, 43714, 43751, 43760, 43784, 43811, 43813, 43815, 43820, 43824, 43827, 43830,
                43840, 43870, 43873, 43874, 43875, 43900}, menusUser, UsuariosApps.MenusFabricaFord);
        }

        /// <summary>
        /// Gated by MarcaRalretor; the array is not sorted, and the entries keep that order in the
        /// list.
        /// </summary>
        private void AddMenusFabricaRalretor(List<MenuUsuario> menusUser)
        {
            if (MarcaRalretor)
                AddMenusRange(new int[] { 240110, 240113, 240115, 240118, 240120, 240200, 240301, 240302, 240460,
                240467, 240468, 240470, 240473, 240476, 240478, 240480, 240482, 240483, 240486,
                240487, 240497, 240499, 240502, 240821, 240856, 240857, 240858, 240860, 240865, 240870,
                240875, 240880, 240885, 240887, 240892, 240894, 240900, 240901,240902,240905,240908,
                240911, 240855,241220,241230,241250,241260,241263, 241202, 244990}, menusUser, UsuariosApps.MenusFabricaRalretor);
        }
        /// <summary>
        /// Gated by MarcaVw; with only this flag true, the list grows and the general factory
        /// fallback in AdicionaMenusListener is skipped.
        /// </summary>
        private void AddMenusFabricaVW(List<MenuUsuario> menusUser)
        {
            if (MarcaVw)
                AddMenusRange(new int[] { 45103, 45104, 45105, 45106, 45107, 45116, 45118, 45120, 45122, 45126, 45128, 45129, 45130,
                45134, 45136, 45137, 45139, 45144, 45148, 45149, 45150, 45154, 45166, 45168,
                45170, 45172, 45176, 45178, 45179, 45180, 45184, 45186, 45192, 45195, 45190,
                45198, 45199, 45202, 45205, 45206, 45207, 45208, 45209, 45218, 45253, 45254,
                45256, 45258, 45283, 45290, 45284, 45286, 45288, 45340, 45350, 45383, 45386,
                45391, 45392, 45393, 45394, 45511, 45512, 45513, 45514, 45515, 45517, 45525,
                45528, 45530, 45535, 45545, 45548, 45560, 45570, 45580, 45592, 45594, 45596,
                45651, 45652, 45653, 45660, 45680, 45690, 45691, 45733, 45734, 45735, 45737,
                45738, 45739, 45741, 45742, 45866, 45900, 45953, 45955, 45957, 45960, 45963,
                45965, 45970, 45975, 45977, 45978, 45980, 45985}, menusUser, UsuariosApps.MenusFabricaVW);
        }
        /// <summary>
        /// Reads the lower-case marcaSelrozo flag, the same one used by AddMenusMarcaSelrozo for
        /// the main app.
        /// </summary>
        private void AddMenusFabricaSelrozo(List<MenuUsuario> menusUser)
        {
            if (marcaSelrozo)
                AddMenusRange(new int[] { 270003, 270051, 270052, 270101, 270102, 270103, 270104, 270105, 270120,
                270121, 270122,270123, 270107, 270108, 270109, 270110, 270111, 270112, 270201, 270212, 270213,
                270203, 270204, 270205, 270206, 270207, 270208, 270209,270301, 270302,
                270303, 270501, 270399, 270304, 270401, 270402, 270403, 270404, 270405, 270406, 270407,
                270408, 270409, 270410, 270411, 270452, 270454, 270456, 270457, 270460, 270461, 270481,
                270485, 270483, 270500}, menusUser, UsuariosApps.MenusFabricaSelrozo);
        }

        /// <summary>
        /// Even though the name suggests a Ford feature, the entries are tagged with the main app
        /// and gated by FordFacilDireto, not by MarcaFord.
        /// </summary>
        private void AddMenusFordFacilDireto(List<MenuUsuario> menusUser)
        {

            if (FordFacilDireto)
                AddMenusRange(new int[] { 96510, 96520, 96530, 96540, 96550 }, menusUser, UsuariosApps.MelveLinPrincipal);
        }

        /// <summary>
        /// Three main-app entries for Ford dealers, decided by MarcaFord alone.
        /// </summary>
        private void AddMenusFordSeis(List<MenuUsuario> menusUser)
        {

            if (MarcaFord)
                AddMenusRange(new int[] { 96610, 96630, 96650 }, menusUser, UsuariosApps.MelveLinPrincipal);
        }

        /// <summary>
        /// Shares the marcaSelrozo flag with AddMenusFabricaSelrozo, but these entries go to the main
        /// app.
        /// </summary>
        private void AddMenusMarcaSelrozo(List<MenuUsuario> menusUser)
        {
            // For example, with marcaSelrozo true, id 93148 becomes the route
            // "menu/93148/MelveLinPrincipal".
            if (marcaSelrozo)
                AddMenusRange(new int[] { 93148, 93149, 82215, 82216, 82217, 82250, 71481, 70961 }, menusUser, UsuariosApps.MelveLinPrincipal);
        }

        /// <summary>
        /// A single entry, added only when EcommerceDrabetix is true.
        /// </summary>
        private void AddMenusEcommerceDrabetix(List<MenuUsuario> menusUser)
        {
            if (EcommerceDrabetix)
                AddMenusRange(new int[] { 99125 }, menusUser, UsuariosApps.MelveLinPrincipal);
        }

        /// <summary>
        /// A single entry for internal movement, added only when UsaMovInterna is true.
        /// </summary>
        private void AddMenusMovInterna(List<MenuUsuario> menusUser)
        {
            if (UsaMovInterna)
                AddMenusRange(new int[] { 86115 }, menusUser, UsuariosApps.MelveLinPrincipal);
        }

        /// <summary>
        /// Four main-app entries, gated by MarcaScania.
        /// </summary>
        private void AddMenusMarcaScania(List<MenuUsuario> menusUser)
        {
            if (MarcaScania)
                AddMenusRange(new int[] { 89091, 85100, 71482, 70653}, menusUser, UsuariosApps.MelveLinPrincipal);
        }

        /// <summary>
        /// Three main-app entries, gated by LiberadoSim.
        /// </summary>
        private void AddMenusSimova(List<MenuUsuario> menusUser)
        {
            if (LiberadoSim)
                AddMenusRange(new int[] { 71621, 71622, 71623}, menusUser, UsuariosApps.MelveLinPrincipal);
        }
        /// <summary>
        /// Adds the full report list with no flag check, so every caller reaching the Relatorios
        /// listener gets all of these ids tagged Relatorios.
        /// </summary>
        private void AddMenusRelatoriosListener(List<MenuUsuario> menusUser)
        {
            AddMenusRange(new int[] { 101001, 101003, 101004, 101005, 101006, 101008, 101009, 101010, 101015, 101020, 101025, 101030,
                101035, 101040, 101042, 101043, 101050, 101055, 102001, 102005, 102007, 102010, 102015, 102020, 102025,
                102026, 102027, 102030, 102040, 102050, 102055, 102060, 102063, 102065, 102066, 102068, 102070, 102075,
                102080, 102090, 102100, 102110, 102120, 102130, 102140, 102150, 103001, 103005, 103006, 103007, 103020,
                103025, 103030, 103033, 103035, 103040, 103050, 103055, 103060, 103070, 103075, 103076, 104004, 104005,
                104010, 104015, 104020, 104025, 104026, 104030, 104035, 104040, 104050, 104101, 104102, 104103, 104110,
                104111, 104115, 104116, 104117, 104118, 104130, 104135, 104105, 104210, 104300, 105010, 105020, 105030,
                105035, 105037, 105038, 105039, 105040, 105041, 105047, 105048, 105050, 105065, 105070, 105075, 105080,
                105085, 105086, 105155, 105160, 105165, 105098, 105120, 105125, 105127, 105145, 105100, 105110, 105113,
                105115, 105117, 105118, 105122, 105130, 106010, 106020, 106050, 106060, 106070, 106090, 106100, 106110,
                106120, 106130, 106140, 106150, 107005, 107015, 107025, 107030, 107035, 107040, 107045, 107050, 107055,
                107060, 107064, 107065, 107066, 107068, 107070, 107075, 107080, 107085, 107090, 107095, 107100, 107105,
                107110, 108211, 108222, 108225, 108229, 108255, 108265, 108268, 108272, 108276, 108277, 108279, 108285,
                108310, 108320, 108325, 108410, 108411, 108427, 108428, 108429, 108430, 108431, 108432, 108433, 108434,
                108435, 108436, 108437, 108440, 108445, 108446, 108447, 108465, 108466, 108467, 108468, 108469, 108470,
                108471, 108472, 108473, 108474, 108475, 108476, 108477, 108478, 108479, 108480, 108481, 108482, 108455,
                108520, 108530, 108535, 108538, 108540, 108610, 108720, 108730, 108735, 108740, 108810, 108815, 108820,
                108831, 108832, 108833, 108834, 108905, 108910, 108920, 108930, 108953, 109010, 109020, 110101, 110102,
                111000, 112000
            }, menusUser, UsuariosApps.Relatorios);

        }
        /// <summary>
        /// Adiciona menus com listeners disparados
        /// </summary>
        /// <param name="menusUser">Lista que receberá os menus</param>
        /// <param name="app">App que será executado</param>
        private void AdicionaMenusListener(List<MenuUsuario> menusUser, UsuariosApps app)
        {
            // Assigned only in the main-app branch and read there; the other branches add their
            // entries through helpers.
            int[] menus;
            // The switch has no default, so any other UsuariosApps value, such as one of the brand
            // factory apps, leaves the list unchanged.
            switch (app)
            {
                case UsuariosApps.MelveLinPrincipal:
                    // 15110 appears twice in this array, so the list receives two entries with
                    // that id and the same route.
                    menus = new int[] { 17110, 97510, 15110, 93920, 97810, 97820, 97830, 97840, 97910, 97960, 97970, 
                                            99069, 15110, 82850, 86150, 88100, 89910, 87250, 87050, 87100, 87150, 87200,
                                            70270, 70564, 70581, 70951, 70955, 70959, 71205, 71260, 71404, 71405, 71410,
                                            71473,71413,71433, 71434, 71442, 71610};
                   // The conditional helpers run before the fixed array is appended, so their
                   // entries come first and the fixed ids follow at the end of the list.
                   AddMenusFordFacilDireto(menusUser);
                   AddMenusFordSeis(menusUser);
                   AddMenusMarcaSelrozo(menusUser);
                   AddMenusEcommerceDrabetix(menusUser);
                   AddMenusMovInterna(menusUser);
                   AddMenusMarcaScania(menusUser);
                   AddMenusSimova(menusUser);
                   // Every entry in this branch, conditional ones included, is tagged with the
                   // main app, so all of their routes end in "/MelveLinPrincipal".
                   AddMenusRange(menus, menusUser, app);
                    break;
                // Factory branch: brand-specific sets and the general set are mutually exclusive,
                // decided by comparing the list count before and after the brand helpers.
                case UsuariosApps.MenusFabrica:
                    //Verifica se todas as máquinas tem algum menu de cada marca, se não tiver nenhum mostra os menus gerais.
                    int quantidadeAtual = menusUser.Count;
                    AddMenusFabricaGM(menusUser);
                    AddMenusFabricaRennotia(menusUser);
                    AddMenusFabricaHD(menusUser);
                    AddMenusFabricaFord(menusUser);
                    AddMenusFabricaRalretor(menusUser);
                    AddMenusFabricaVW(menusUser);
                    AddMenusFabricaSelrozo(menusUser);
                    // For example, if the list holds 10 entries and every brand flag is false, the
                    // count is still 10 and the general factory list is appended; if MarcaHd alone
                    // is true, the count rises by 18 and the fallback is skipped.
                    if (quantidadeAtual.Equals(menusUser.Count))
                        AddMenusFabrica(menusUser);
                    break;
                // Reports branch: appends the unconditional report list after whatever the caller
                // already put in menusUser.
                case UsuariosApps.Relatorios:
                    AddMenusRelatoriosListener(menusUser);
                    break;
            }
        }

        /// <summary>
        /// Fixed AutoShop2 menus with literal routes. The app name here is the literal string
        /// "MelveLinPrincipal", not an enum description.
        /// </summary>
        private List<MenuUsuario> MenusAutoShop2()
        {
            // Eleven entries are always present, in this order, with literal routes rather than
            // the "menu/{id}/{app}" form used by AddMenusRange.
            List<MenuUsuario> menusUser = new List<MenuUsuario>()
            {
                new MenuUsuario("310001", "", "", "televendas/parametros", "MelveLinPrincipal"),
                new MenuUsuario("83001", "", "", "pecas/rebate/relatorio", "MelveLinPrincipal"),
                new MenuUsuario("311101","","","gestao/custos/gestao-custo","MelveLinPrincipal"),
                new MenuUsuario("311102", "", "", "gestao/custos/relatorio", "MelveLinPrincipal"),
                new MenuUsuario("311111", "", "", "gestao/posicao-vendas/parametros", "MelveLinPrincipal"),
                new MenuUsuario("311112", "", "", "gestao/posicao-vendas/relatorio", "MelveLinPrincipal"),
                new MenuUsuario("89271", "", "", "catalogo/vinculo-catalogos", "MelveLinPrincipal"),
                new MenuUsuario("89272", "", "", "catalogo/vinculo-pecas", "MelveLinPrincipal"),
                new MenuUsuario("88401","","","pecas/gestao-descarte/parametros","MelveLinPrincipal"),
                new MenuUsuario("88402","","","pecas/gestao-descarte/despacho","MelveLinPrincipal"),
                new MenuUsuario("70275", "", "","oficina/consulta-atendimento" , "MelveLinPrincipal")
            };

            // This check queries the database each time the AutoShop2 menus are built; when it
            // passes, the customer search entry is added last.
            if (TeleAtendimentoAtivo())
            {
                menusUser.Add(new MenuUsuario("310002", "", "", "televendas/pesquisar-cliente", "MelveLinPrincipal"));
            }
            
            return menusUser;
        }

        /// <summary>
        /// True when at least one TEL_PARAMETRO row for the current empresa and revenda has
        /// TELE_ATENDIMENTO_ATIVO set to 'S'; the :empresa and :revenda parameters bind to the
        /// anonymous object's properties with those names.
        /// </summary>
        private bool TeleAtendimentoAtivo()
        {
            return DbContext.ExecuteScalar<int>(@"select COALESCE(count(0),0)
                                                                        from TEL_PARAMETRO tp 
                                                                       where Empresa = :empresa 
                                                                         and Revenda = :revenda 
                                                                         and TELE_ATENDIMENTO_ATIVO = 'S' ",
                                                    new { empresa, revenda }) > 0;
        }

        /// <summary>
        /// Menus do App Relatório no DMS   
        /// </summary>
        /// <returns></returns>
        private List<MenuUsuario> MenusAppRelatorio()
        {
            // Only the base entry for the report app; the listener branch for Relatorios adds the
            // remaining report ids after this one.
            return new List<MenuUsuario>()
            {
                new MenuUsuario("106035", "", "", "contabilidade/cadastro/relatorio-plano-contas", "MelveLinPrincipal")
            };
        }


        /// <summary>
        /// Menus do app LDV Selrozo.
        /// </summary>
        /// <returns></returns>
        private List<MenuUsuario> MenusLDVSelrozo()
        {
            // LDV Selrozo menus use bare routes with no app prefix and are never extended by a
            // listener.
            return new List<MenuUsuario>()
            {
                new MenuUsuario("280001", "", "", "agenda", "MelveLinPrincipal"),
                new MenuUsuario("280002", "", "", "prospeccoes-pendentes", "MelveLinPrincipal"),
                new MenuUsuario("280003", "", "", "clientes", "MelveLinPrincipal"),
                new MenuUsuario("280004", "", "", "consulta-estoque-veiculos", "MelveLinPrincipal"),
		        new MenuUsuario("280005", "", "", "monitor-ncs", "MelveLinPrincipal"),
                new MenuUsuario("280006", "", "", "leads-selrozo", "MelveLinPrincipal"),
                new MenuUsuario("280007", "", "", "desbloqueio-agenda", "MelveLinPrincipal"),
                new MenuUsuario("280008", "", "", "campanha-selrozo", "MelveLinPrincipal"),
                new MenuUsuario("280009", "", "", "consulta-fichas", "MelveLinPrincipal"),
                new MenuUsuario("280010", "", "", "seminovo", "MelveLinPrincipal"),
				new MenuUsuario("280011", "", "", "lista", "MelveLinPrincipal"),
                new MenuUsuario("280012", "", "", "venda-gerente", "MelveLinPrincipal"),
                new MenuUsuario("280013", "", "", "quadro-recepcao", "MelveLinPrincipal"),
                new MenuUsuario("280014", "", "", "agendas-bloqueadas", "MelveLinPrincipal"),
                new MenuUsuario("280016", "", "", "dashboard", "MelveLinPrincipal")

            };
        }
    }
}
