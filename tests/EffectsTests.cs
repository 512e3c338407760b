/*
 * Checks screen and sound effects in seed-3 levels. FreakFX shows slogan words one at a time while
 * its strength, volume and overlay alpha move together. The widescreen bars scale in and out, and
 * the soundtrack manager switches mixer snapshots and records one-shots.
 */
using UnityEngine;
using Xunit;

public class EffectsTests {
    [Fact]
    public void FreakFXShowsSloganWordsFadesAndCanBePinnedOrKilled() {
        Level.Start(3);
        var fx = FreakFX.Instance;
        FreakFX.Freak(1);
        Level.Until(() => fx.text.text != "", 30);
        Assert.Contains(fx.text.text, string.Join(" ", fx.slogans));
        Engine.Step(100);
        // About 100 frames after Freak(1), hard must lie between 0.3 and 0.4. The source volume
        // and the first rectangle's alpha must carry that same value.
        Assert.InRange(fx.hard, 0.3f, 0.4f);
        Assert.Equal(fx.hard, fx.source.volume);
        Assert.Equal(fx.hard, fx.Rectangles[0].color.a);

        FreakFX.Display("ONE TWO");
        Level.Until(() => fx.text.text == "ONE", 30);
        // Each displayed word must stay up for more than 60 frames and give way to the next within
        // 10 more. After that, hard holds at 1 until StartDecay is called.
        Engine.Step(60);
        Assert.Equal("ONE", fx.text.text);
        Level.Until(() => fx.text.text == "TWO", 10);
        Assert.Equal(1, fx.hard);
        fx.StartDecay();
        Engine.Step(10);
        Assert.True(fx.hard < 1);
        FreakFX.Kill();
        Engine.Step();
        Assert.Equal(0, fx.hard);
    }

    [Fact]
    public void WidescreenBarsEaseInAndOut() {
        Level.Start(3);
        Widescreen.Show();
        Engine.Step(60);
        Assert.InRange(Widescreen.Instance.topBar.localScale.y, 0.99f, 1);
        Assert.Equal(Widescreen.Instance.topBar.localScale, Widescreen.Instance.bottomBar.localScale);
        Widescreen.Hide();
        Engine.Step(60);
        Assert.InRange(Widescreen.Instance.bottomBar.localScale.y, 0, 0.01f);
    }

    [Fact]
    public void TheSoundtrackPlaysSmearsRestoresAndMixesInOneShots() {
        Level.Start(3);
        var sound = SoundtrackManager.Instance;
        Assert.Same(Level.Dungeon.soundtrack, sound.soundtrackSource.clip);
        Assert.True(sound.soundtrackSource.loop);
        SoundtrackManager.Smear();
        Assert.Same(sound.stopTrack, sound.soundtrackMixer.snapshot);
        SoundtrackManager.Restore();
        Assert.Same(sound.normalState, sound.soundtrackMixer.snapshot);
        var clip = AudioClip.Create("shot", 1, 1, 44100, false);
        SoundtrackManager.PlayOneShot(clip);
        SoundtrackManager.PlayOneShot(clip);
        Assert.Equal(new[] { clip, clip }, sound.soundeffectSource.oneShots);
    }
}
