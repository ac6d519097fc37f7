/*
 * Creates generated controllers from business controllers and exposes a settable GControllerList.
 * It loads and saves that list as JSON per solution and updates lookups on it. SaveGControllerJson
 * reports success as a bool.
 */
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Models.EditModel;
using System.Web;
using Pelvevan.Application;

namespace Pelvevan.Blazor.Editor.Services
{
    public interface IGeneratorModelFactory
    {

        public GControllerList GControllerList { get;  set; }

        GController Create(PelvevanSolution Solution, BusinessControllerEditModel businessController);
        void LoadGControllerJson(PelvevanSolution solution);

        bool SaveGControllerJson(PelvevanSolution solution);

        void UpdateLookup(PelvevanSolution Solution, GController gController, GProperty gProperty, string lookupName);
    }
}
