/*
 * Supplies the app's model: each call returns a new ModelGamingCenter.
 */
using ValteLio.ModelOSD;

namespace ValteLio.Models
{
	class ModelGenerator: IModelFactory
	{
		public IModels CreateInstance(App app, ModelName name)
		{
		    return new ModelGamingCenter(app);
		}
	}
}
