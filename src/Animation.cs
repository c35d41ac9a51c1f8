/*
 * A running tile animation. AnimationManager calls update once per frame with the frame's
 * duration, and drops the animation once update returns true.
 */
public interface Animation
{
    bool update(float deltaTime);
}
