// Stands in for the movie player: there is no movie file, so every movie it gives has hasMovie false.
using UnityEngine;

public class MovieTextureManager
{
	public static MovieTextureInfo getMovie(string name, Vector2 size, int depth, bool loop)
	{
		return new MovieTextureInfo();
	}

	public static void destroyMovieTexture(string name)
	{
	}
}
