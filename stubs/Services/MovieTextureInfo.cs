// Stands in for the movie player's movie: no movie file is loaded, so hasMovie is false.

public class MovieTextureInfo
{
	public delegate void MovieCompleteFunction();

	public bool hasMovie = false;

	public void playMovie(MovieCompleteFunction onComplete)
	{
		onComplete();
	}

	public void update()
	{
	}

	public void stopMovie()
	{
	}

	public void onGUI()
	{
	}
}
